/*
 * Writes the base class's queued entries (m_Table) to a file in queue order, each at its fixed
 * width. Calls must come in the order CreateFile, WriteFile, CloseFile, because WriteFile and
 * CloseFile use the stream that CreateFile opens.
 */
namespace Star
{
	/// <summary>
	/// バイナリ形式のファイルに書き込みを行ないます。
	/// </summary>
	public class	BinaryFileWrite : BinaryWrite
	{
		private	System.IO.FileStream		m_File;

		public BinaryFileWrite()		//　インスタンス
		{
		}

		public bool CreateFile( string filename )
		{
			// FileMode.Create replaces any existing file at this path with an empty one.
			m_File = new System.IO.FileStream( filename ,System.IO.FileMode.Create ,System.IO.FileAccess.Write);
			if( m_File == null ){
				return false;
			}
			return	true;
		}


		public void WriteFile()
		{
			int	i;
			int	max = m_Table.Count;
			int	totalsize = 0;
			// Numbers go through BitConverter in the platform byte order; entry types with no case
			// here are skipped.
			for(i=0;i<max;i++){
				IWriteData	pdata;
				pdata = m_Table[i];
				switch(pdata.m_Type){
					case eData.Byte:
					{
						ByteWriteData	workobj = (ByteWriteData)pdata;
						// A Byte entry is widened to short, and only the first of its two bytes is
						// written, which is the low byte on little-endian machines.
						m_File.Write(System.BitConverter.GetBytes((short)workobj.m_Data) ,0,1);
						totalsize += 1;
					}
					break;
					case eData.Short:
					{
						ShortWriteData	workobj = (ShortWriteData)pdata;
						m_File.Write(System.BitConverter.GetBytes( workobj.m_Data ) ,0,2);
						totalsize += 2;
					}
					break;
					case eData.Int:
					{
						IntWriteData	workobj = (IntWriteData)pdata;
						m_File.Write(System.BitConverter.GetBytes( workobj.m_Data ) ,0,4);
						totalsize += 4;
					}
					break;
					case eData.Long:
					{
						LongWriteData	workobj = (LongWriteData)pdata;
						m_File.Write(System.BitConverter.GetBytes( workobj.m_Data ) ,0,8);
						totalsize += 8;
					}
					break;
					case eData.Float:
					{
						FloatWriteData	workobj = (FloatWriteData)pdata;
						m_File.Write(System.BitConverter.GetBytes( workobj.m_Data ) ,0,4);
						totalsize += 4;
					}
					break;
					case eData.Table:
					{
						TableWriteData	workobj = (TableWriteData)pdata;
						// A Table entry writes its byte array as it is, with no length prefix.
						m_File.Write(workobj.m_Data ,0,workobj.m_Data.Length);
						totalsize += workobj.m_Data.Length;
					}
					break;
				}
			}
		}

		public void CloseFile()
		{
			m_File.Close();
			m_File = null;
		}

	}

}
