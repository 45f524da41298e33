using UnityEngine;

namespace UnityCommon.Anim2D
{
	/// <summary>
	/// Marks a particle prefab of an animation; AnimRenderer2D keeps it with the node's view.
	/// </summary>
	public class ParticleScaling : MonoBehaviour
	{
	}
}
