using UnityEngine;

namespace ElleLia.Core.Animator.Data
{
	/// <summary>
	/// The set of animations an item category plays.
	/// </summary>
	[CreateAssetMenu(menuName = "Definitions/Animator/Animation Set")]
	public class AnimationSetSO : ScriptableObject
	{
	}
}
