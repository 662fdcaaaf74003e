/*
 * Plain data holders for login bonus contents with no logic of their own: a bonus has an id, a day
 * index and an array of days. Each day has an icon id and presents, a total entry pairs a day
 * count with presents, and each present has a type, id and amount.
 */
namespace Star
{
    public class LoginBonus
    {
        /// <summary>
        /// サーバのボーナス種別 (type)
        /// </summary>
        public enum eType
        {
            eMaster,
            eEvent,
            eTotal,
        }

        public int m_ID;
        public int m_DayIndex;

        public LoginBonusDay[] m_Days;

        public LoginBonus()
        {

        }
    }

    public class LoginBonusDay
    {
        public int m_IconID;

        public LoginBonusPresent[] m_Presents;

        public LoginBonusDay()
        {

        }
    }

    public class LoginBonusTotal
    {
        public int m_Day;

        public LoginBonusPresent[] m_Presents;

        public LoginBonusTotal()
        {

        }

    }

    public class LoginBonusPresent
    {
        public ePresentType m_PresentType;
        public int m_PresentID;
        public int m_Amount;

        public LoginBonusPresent()
        {

        }
    }
}
