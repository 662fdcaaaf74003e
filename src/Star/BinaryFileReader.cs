/*
 * Loads a whole file into the base reader's buffer in one read so it can be parsed from memory,
 * and CloseFile drops that buffer again.
 */
namespace Star
{
/// <summary>
/// バイナリ形式のファイルを読み込みます。
/// </summary>
	public class	BinaryFileReader : BinaryReader
	{
		public BinaryFileReader()
		{
		}

		/// <summary>
		/// Returns false instead of throwing when the file cannot be opened or read, and sizes the
		/// buffer from the file length, which is cast to int.
		/// </summary>
		public bool OpenFile( string filename )
		{
			System.IO.FileStream	file = null;
			try{
				file = new System.IO.FileStream( filename ,System.IO.FileMode.Open ,System.IO.FileAccess.Read);
				if( file == null ){
					return false;
				}
				CreateBuffer( (int)file.Length);
				file.Read( m_Buffer, 0 ,(int)file.Length);
				file.Close();
				file = null;
				return	true;
			}catch{
				return	false;
			}
		}

/// <summary>
/// ファイルのデータを読み込む
/// </summary>
		public void ReadFile()
		{
		}

		public void CloseFile()
		{
			m_Buffer = null;
		}

	}
}
