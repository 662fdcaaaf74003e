// An API failure answered as a result code (stand-in server).
using System;

namespace GameServer
{
	public class ApiError : Exception
	{
		public readonly int Code;

		public ApiError(int code) : base("result " + code)
		{
			Code = code;
		}
	}
}
