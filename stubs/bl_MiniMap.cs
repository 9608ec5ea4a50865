// Stand-in for the minimap asset: it only holds the object that it follows.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
	public GameObject m_Target;
}
