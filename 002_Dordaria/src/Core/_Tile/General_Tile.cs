/*
 * Plain tile with no behaviour beyond what the base Tile provides.
 */
namespace Dordaria.Core._Tile
{
	public class General_Tile : Tile
	{
		public General_Tile()
		{
		}
	}
}
