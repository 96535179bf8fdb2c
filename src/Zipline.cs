using UnityEngine;
using com.brirorex.spear;
using nAudio;

public class Zipline : MonoBehaviour
{
    [Header("GAME DESIGN")]
    [SerializeField] private float m_maxSpeed = 10;
    [SerializeField] private float m_minSpeed = 5;
    [SerializeField] private float m_timeZeroToMax = 1.5f;

    [SerializeField] private Transform m_particleVFX;

    [SerializeField] private Transform m_startPoint;
    [SerializeField] private Transform m_endPoint;
    [SerializeField] private Transform m_anchor;
    [SerializeField] private Transform m_plane;
    [SerializeField] private LineRenderer m_lineRenderer;

    [SerializeField] private SoundObjectEmitter soundObjectEmitter;

    [SerializeField]
    private VibrationData m_vibrationData;

    private float m_speed;
    private float m_accelRate;

    private Transform m_particle;
    private PlayerCharacter m_player;
    private System.Action doAction;

    private void Start()
    {
        m_player = GameManager.Instance.Player;
        m_accelRate = m_maxSpeed / m_timeZeroToMax;

        m_lineRenderer.SetPosition(0, m_startPoint.position);
        m_lineRenderer.SetPosition(1, m_endPoint.position);

        //POSITIONNE LE PLANE AU MILIEU DE LA ZIPLINE
        m_plane.position = new Vector2((m_startPoint.position.x + m_endPoint.position.x) / 2, (m_startPoint.position.y + m_endPoint.position.y) / 2);

        //AJUSTE LA LONGUEUR DU PLANE A LA DISTANCE ENTRE LES DEUX POINTS DE LA ZIPLINE
        float distance = Vector2.Distance(m_startPoint.position, m_endPoint.position);
        m_plane.GetComponent<BoxCollider2D>().size = new Vector3(distance, 0.1f);

        //ROTATE LE COLLIDER POUR ETRE PARALLELE AVEC LA LIGNE DE LA ZIPLINE
        m_plane.up = Vector3.Cross(m_endPoint.position - m_startPoint.position, Vector3.forward);

        doAction = DoActionVoid;
    }

    public void OnZiplineEnter()
    {
        m_player.m_characterController2D.m_ExternalForce = Vector2.zero;
        m_player.m_MoveVector = Vector2.zero;

        m_player.SetActionZipline(true);
        m_player.ResetDash();
        m_player.ResetStab();

        m_speed = m_minSpeed;

        // TROUVE LE POINT DE LA LIGNE LE PLUS PROCHE DU JOUEUR & RELIE CE DERNIER
        Vector3 playerDirection = Vector3.Project(m_player.transform.position - m_startPoint.position, m_endPoint.position - m_startPoint.position);

        m_anchor.position = m_startPoint.position + playerDirection;

        m_player.transform.position = m_anchor.position;
        m_player.transform.SetParent(m_anchor.transform);

        if (m_particle == null)
        {
            m_particle = PoolManager.Instance.ReuseObject(E_PoolObjectName.SparksZiplineVFX, m_anchor.position, Quaternion.identity).transform;
            m_particle.GetComponent<ParticleSystem>().Play();
            m_particle.parent = m_anchor;
            m_particle.up = m_plane.up;
        }

        soundObjectEmitter.SoundObject.ChangeParameter(0, 1);

        // appel à la méthode qui suit le player sur la ligne
        doAction = DoActionPlayerStay;
    }

    private void DoActionPlayerStay()
    {
        EffectManager.Instance.VibrationManager.SetData(m_vibrationData);
        m_player.SetActionZipline(false);
        //Si le point de Départ est avant le point d'arrivée alors on sera toujours dans un sens positif
        if ((m_endPoint.position.x - m_startPoint.position.x) <= 0) m_player.UpdateFacing(true); else m_player.UpdateFacing(false);

        //Permet d'avoir un déplacement selon une accélération > mouvement naturel
        m_speed += m_accelRate * Time.deltaTime;
        m_speed = Mathf.Min(m_speed, m_maxSpeed);

        m_anchor.position = Vector3.MoveTowards(m_anchor.position, m_endPoint.position, m_speed * Time.deltaTime);

        // Attribution de la position du point Anchor en pourcentage du trajet Zipline
        float positionProgress = 0f;
        float currentPosZip = Vector3.Distance(m_anchor.position, m_startPoint.position); // Position actuelle de l'anchor sur la zipline
        float distanceZip = Vector3.Distance(m_endPoint.position, m_startPoint.position); // Distance totale de la zipline
        float distPlayerEnd = Vector3.Distance(m_anchor.position, m_endPoint.position);

        if (distanceZip != 0) positionProgress = currentPosZip / distanceZip;

        soundObjectEmitter.SoundObject.ChangeParameter(1, positionProgress);

        // Calcul pour permettre au joueur de lacher prise s'il se déplace à contre-sens
        Vector2 direction = m_endPoint.position - m_startPoint.position;
        if (Mathf.Max(m_startPoint.position.x, m_endPoint.position.x) == m_startPoint.position.x) direction = m_startPoint.position - m_endPoint.position;
        direction = new Vector2(-direction.y, direction.x).normalized;

        float moveAgainstZip = Vector3.Dot(direction, m_player.m_MoveVector);

        if (distPlayerEnd >= 0.5f)
        {
            if (moveAgainstZip <= 0)
            {
                m_player.m_MoveVector = Vector2.zero;
                m_player.transform.position = m_anchor.position;
            }
            else
            {
                OnZiplineExit();
            }

            return;
        }

        m_player.m_characterController2D.m_ExternalForce = (m_endPoint.position - m_startPoint.position).normalized * m_speed * Time.deltaTime;
    }

    private void DoActionVoid()
    {

    }

    private void FixedUpdate()
    {
        doAction();
    }

    public void OnZiplineExit()
    {
        m_player.LeaveZipLine();

        Vector2 direction = m_endPoint.position - m_startPoint.position;
        if (Mathf.Max(m_startPoint.position.x, m_endPoint.position.x) == m_startPoint.position.x) direction = m_startPoint.position - m_endPoint.position;
        direction = new Vector2(-direction.y, direction.x).normalized;

        float moveAgainstZip = Vector3.Dot(direction, m_player.m_MoveVector);
        float distPlayerEnd = Vector3.Distance(m_anchor.position, m_endPoint.position);

        if (moveAgainstZip <= 0 && distPlayerEnd >= 0.5f)
        {
            m_player.m_MoveVector = Vector2.zero;
            m_player.transform.position = m_anchor.position;
            m_player.SetActionZipline(false);
        }
        else
        {

            m_speed = m_minSpeed;

            if (m_particle != null)
            {
                m_particle.GetComponent<ParticleSystem>().Stop();
                m_particle = null;
            }

            m_player.transform.SetParent(null);

            m_player.SetActionNormal();

            doAction = DoActionVoid;

            soundObjectEmitter.SoundObject.ChangeParameter(0, 0);

        }
    }
}
