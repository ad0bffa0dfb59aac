/*
 * A stack's visibility state: normal or hidden.
 */
namespace ElleLia.VF.Items.Data
{
	public enum ItemStackState
	{
		Normal, Hidden
	}
}
