/*
 * Turns a server result code into the message shown to the user. Each listed code maps to a fixed
 * Japanese sentence, and grouped codes share one. Every other code falls to a generic
 * communication error that shows the code's integer value in parentheses.
 */
using WWWTypes;

namespace Star
{
	/// <summary>
	/// 結果コードを表示用の文言にする
	/// </summary>
	public static class ResultExtension
	{
		public static string ToMessageString(this ResultCode code)
		{
			switch (code)
			{
				case ResultCode.SUCCESS:
					return "成功しました。";
				case ResultCode.OUTDATED:
					return "新しいバージョンのアプリがあります。ストアから更新してください。";
				case ResultCode.OUTDATED_AB_VERSION:
					return "新しいデータがあります。タイトルに戻って更新してください。";
				case ResultCode.MAINTENANCE:
					return "ただいまメンテナンス中です。";
				case ResultCode.PLAYER_SESSION_EXPIRED:
					return "セッションの有効期限が切れました。タイトルに戻ります。";
				case ResultCode.PLAYER_DELETED:
					return "プレイヤーデータが削除されています。";
				case ResultCode.PLAYER_SUSPENDED:
				case ResultCode.PLAYER_STOPPED:
					return "このアカウントは利用停止中です。";
				case ResultCode.PLAYER_NOT_FOUND:
				case ResultCode.UUID_NOT_FOUND:
					return "プレイヤーが見つかりません。";
				case ResultCode.GOLD_IS_SHORT:
					return "ゴールドが足りません。";
				case ResultCode.GEM_IS_SHORT:
				case ResultCode.UNLIMITED_GEM_IS_SHORT:
					return "ジェムが足りません。";
				case ResultCode.ITEM_IS_SHORT:
					return "アイテムが足りません。";
				case ResultCode.STAMINA_IS_SHORT:
					return "スタミナが足りません。";
				case ResultCode.NG_WORD:
					return "使用できない文字列が含まれています。";
				// Quest, gacha and purchase period errors share one out-of-period text.
				case ResultCode.QUEST_OUT_OF_PERIOD:
				case ResultCode.GACHA_OUT_OF_PERIOD:
				case ResultCode.BUY_OUT_OF_PERIOD:
					return "期間外です。";
				case ResultCode.QUEST_ORDER_LIMIT:
				case ResultCode.GACHA_DRAW_LIMIT:
				case ResultCode.GACHA_STEP_DRAW_LIMIT:
					return "回数の上限に達しました。";
				default:
					// For example, an unlisted code with value 1234 yields the generic text ending
					// in (1234).
					return "通信エラーが発生しました。(" + (int)code + ")";
			}
		}
	}
}
