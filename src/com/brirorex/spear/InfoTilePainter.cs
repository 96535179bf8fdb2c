/*
 * Serializable data holder that pairs a prefab with a texture, a GUIContent and a name.
 */
using UnityEngine;
using System;

namespace com.brirorex.spear {
    [Serializable]
    public class InfoTilePainter
    {
        public GameObject prefab;
        public Texture2D texture;
        public GUIContent guiContent;
        public string name;
    }
}
