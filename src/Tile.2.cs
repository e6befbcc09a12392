public class Tile
{
}
