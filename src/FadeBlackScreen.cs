using UnityEngine;
using UnityEngine.UI;

public class FadeBlackScreen : MonoBehaviour
{
    private float m_elapsedTime;

    [SerializeField] float durationFade;
    [SerializeField] Image blackBG;

    [SerializeField] Color colorFaded;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        colorFaded.a = m_elapsedTime / durationFade;
        blackBG.color = colorFaded;
        m_elapsedTime += Time.deltaTime;

        if (m_elapsedTime >= durationFade)
        {
            GameManager.Instance.LoadScene("TransitionScene");
        }
    }
}
