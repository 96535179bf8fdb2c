/*
 * Resizes an orthographic camera so that a target area of Width by Height world units fits in the
 * view. It runs on Start, on Inspector edits and whenever either property is set.
 */
using UnityEngine;

namespace Com.BriroRex.Utils
{
    [RequireComponent( typeof(Camera))]
    [DisallowMultipleComponent]
    public class SafeZoneHandler : MonoBehaviour
    {
        [SerializeField] private float _width;
        [SerializeField] private float _height;

        private Camera _camera;

        public float Width { get => _width; set { _width = value; UpdateCameraSize(); } }
        public float Height { get => _height; set { _height = value; UpdateCameraSize(); } }
        public Camera Camera
        {
            get { if ( !_camera ) _camera = GetComponent<Camera>(); return _camera; }
        }

        // Start is called before the first frame update
        private void Start( )
        {
            UpdateCameraSize();
        }

        public void UpdateCameraSize( )
        {
            // The view is 2 times the size tall and that height times the aspect wide, and
            // dividing the size by the smaller view-to-target ratio makes both sides fit. For
            // example, size 5 and aspect 2 give a 20 by 10 view, so a 16 by 9 target gives ratios
            // 1.25 and 1.11 and a new size of 4.5, which is a 18 by 9 view.
            float ln_cameraSize = 2 * Camera.orthographicSize;
            float ln_width = ln_cameraSize * Camera.aspect;

            Camera.orthographicSize /= Mathf.Min( ln_width / _width, ln_cameraSize / _height );
        }

        private void OnValidate( )
        {
            UpdateCameraSize();
        }
    }
}
