/*
 * Whether combined values are added together or multiplied.
 */
namespace ElleLia.VF.Items.Data
{
	public enum ValueCalculationType
	{
		Sum, Multiply
	}
}
