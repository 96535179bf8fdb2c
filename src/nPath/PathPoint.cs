/*
 * Base for path points: finds its owning Path among its parents once, then looks up its index in
 * that path on every read.
 */
using UnityEngine;

namespace nPath
{
	[ExecuteInEditMode]
	public class PathPoint : MonoBehaviour
	{
		public int Index => ParentPath.GetIndex(this);
		public Path ParentPath
		{
			get
			{
				if (m_parentPath == null) m_parentPath = GetComponentInParent<Path>();
				return m_parentPath;
			}
		}
		Path m_parentPath;

		public void Destroy()
		{
			ParentPath.DeletePoint(this);
			Destroy(gameObject);
		}
	}
}
