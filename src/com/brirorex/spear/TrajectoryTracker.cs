/*
 * Records the object's path by dropping a coloured marker at its position every m_Period seconds.
 * It also drops one immediately whenever PlayerCharacter reports a new action colour, and adds a
 * matching entry to a HUD row for each marker. The pause action switches between the normal state
 * and a paused state that shows the instantiated tool object and freezes game time. The back
 * action destroys every marker in either state. The current state is a delegate that Update runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Rewired;
using UnityEngine.UI;

namespace com.brirorex.spear {
    public class TrajectoryTracker : MonoBehaviour
    {
        public float m_Period;
        public GameObject m_ToolPrefab;
        public GameObject m_TrackerPrefab;
        public GameObject m_HUDTrackerPrefab;

        [Header("Rewired")]
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_pauseButton;
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        [SerializeField] int m_backButton;

        private Player m_player;
        private List<GameObject> m_trackPoints = new List<GameObject>();
        private List<GameObject> m_HUDtrackPoints = new List<GameObject>();
        /// <summary>
        /// Groups world markers by the colour active when each was drawn, and is reset together
        /// with the two lists.
        /// </summary>
        private Dictionary<Color, List<GameObject>> m_pointByColor = new Dictionary<Color, List<GameObject>>();

        private Action doAction;
        private float m_ratio;
        private float m_elapsedTime;
        private Color m_color;
        private GameObject m_mask;
        private Transform m_HUDContent;
        /// <summary>
        /// Timestamp text waiting to label the next HUD entry. It is cleared to an empty string
        /// once used.
        /// </summary>
        private string m_oldDate;

        public bool InputPause {
            get {
                return m_player.GetButtonDown(m_pauseButton);
            }
        }
        public bool InputBack {
            get {
                return m_player.GetButtonDown(m_backButton);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Unsubscribed in OnDestroy so that the static event does not keep calling a destroyed
            // tracker.
            PlayerCharacter.OnSetAction += SetToolColor;
            m_player = ReInput.players.GetPlayer(0);
            m_mask = Instantiate(m_ToolPrefab);
            // HUD entries are parented under the tool's HorizontalLayoutGroup, so they line up in
            // a row.
            m_HUDContent = m_mask.GetComponentInChildren<HorizontalLayoutGroup>().transform;

            doAction = DoActionToolNormal;
        }

        private void OnDestroy() {
            PlayerCharacter.OnSetAction -= SetToolColor;
        }

        // Update is called once per frame
        void Update()
        {
            doAction();
        }

        private void SetToolColor(Color color) {
            m_color = color;
            // Drawing right away gives the colour change its own marker, and that marker's HUD
            // entry is labelled with this timestamp.
            m_oldDate = System.DateTime.Now.ToString();
            DrawTrakingPoint();
        }

        private void DoActionToolNormal() {
            m_elapsedTime += Time.deltaTime;
            m_ratio = m_elapsedTime / m_Period;
            // Time left over past the period is dropped when the counter resets. With a period of
            // 0.5 s at 60 fps, the ratio first exceeds 1 on frame 31.
            if (m_ratio > 1f) {
                DrawTrakingPoint();
                m_elapsedTime = 0;
            }

            if (InputPause) {
                m_mask.SetActive(true);
                // Setting timeScale to 0 freezes scaled game time until pause is pressed again.
                Time.timeScale = 0;
                doAction = DoActionToolPressed;
            }
            if (InputBack) {
                Clear();
            }
        }

        private void Clear() {
            foreach (GameObject point in m_trackPoints) {
                Destroy(point);
            }
            foreach (GameObject point in m_HUDtrackPoints) {
                Destroy(point);
            }

            // New collections replace the old ones after every object in them has been destroyed.
            m_trackPoints = new List<GameObject>();
            m_HUDtrackPoints = new List<GameObject>();
            m_pointByColor = new Dictionary<Color, List<GameObject>>();
        }

        private void DoActionToolPressed() {
            if (InputPause) {
                m_mask.SetActive(false);
                Time.timeScale = 1;
                doAction = DoActionToolNormal;
            }
            if (InputBack) Clear();

        }

        private void DrawTrakingPoint() {
            // Parented under the tool object, so markers are shown and hidden along with it.
            GameObject trackPoint = Instantiate(m_TrackerPrefab, m_mask.transform);
            trackPoint.transform.position = transform.position;
            trackPoint.GetComponent<SpriteRenderer>().color = m_color;

            GameObject HUDtrackPoint = Instantiate(m_HUDTrackerPrefab, m_HUDContent);
            Image img = HUDtrackPoint.GetComponent<Image>();
            Text tm = HUDtrackPoint.GetComponentInChildren<Text>(true);
            tm.gameObject.SetActive(false);
            if (m_oldDate != "") {
                tm.gameObject.SetActive(true);
                tm.text = m_oldDate;
                m_oldDate = "";
            }
            img.color = m_color;
            HUDtrackPoint.GetComponent<Button>();

            if (!m_pointByColor.ContainsKey(m_color)) m_pointByColor[m_color] = new List<GameObject>();
            m_pointByColor[m_color].Add(trackPoint);

            m_trackPoints.Add(trackPoint);
            m_HUDtrackPoints.Add(HUDtrackPoint);
        }

    }

}
