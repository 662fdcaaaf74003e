// Stand-in for CriWare's CriMana.MovieInfo: the header of a placeholder movie, which has no picture.
namespace CriMana
{
	public class MovieInfo
	{
		public uint width;
		public uint height;
	}
}
