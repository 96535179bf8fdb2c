/*
 * Extends ShakeData with a curve for the shake's shape and an E_SpringShakeType, both read through
 * properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpringShakeData", menuName = "Effect/Shake/Spring Shake Data", order = 1)]
public class SpringShakeData : ShakeData
{
    [Tooltip ("Curve of the Shake")]
    [SerializeField] private AnimationCurve _springCurve; public AnimationCurve SpringCurve { get { return _springCurve; } }
    [SerializeField] private E_SpringShakeType _springShakeType; public E_SpringShakeType SpringShakeType { get { return _springShakeType; } }
}
