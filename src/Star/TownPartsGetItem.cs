/*
 * Shows a floating popup for an obtained item, money or point amount at a world position. The
 * constructor takes a pooled object, fills its texts with a message chosen by category, sets an
 * icon for some categories and builds one NumberState per decimal digit. Each digit is drawn as a
 * sprite quad through TownPartsCanvasRender. PartsUpdate waits the delay, fades the text in over
 * 0.15 seconds, holds 0.8 seconds, then starts the digits' fade and raises and fades the popup
 * over 1 second before releasing it, while every digit runs its own timeline each update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	public class TownPartsGetItem :  ITownPartsAction
	{
        TownBuilder m_Builder;

        GameObject m_Object;

        int m_Step;
        float m_Time;

        Text[] m_Message;

        Image m_TitleImage;

        Vector3 m_BasePos;
        Vector3 m_TargetPos;

        /// <summary>
        /// One entry per digit, least significant first; m_NumberNum is the entry count.
        /// </summary>
        NumberState[] m_Number;
        int m_NumberNum;

        /// <summary>
        /// NumberState is a struct held in an array, so its methods are called on the array element
        /// in place; calling them on a local copy would leave the stored entry unchanged.
        /// </summary>
        public struct NumberState
        {
            /// <summary>
            /// Digit steps: 0 waits out the start delay, 1 hops and fades in over 0.4 seconds, 2
            /// holds, and 3 fades out after SetFadeOut.
            /// </summary>
            public int m_Step;
            public float m_Time;
            public GameObject m_Number;
            public Vector3 m_BasePos;
            public TownPartsCanvasRender m_Render;
            public void SetUpNumber(Transform parent,Sprite psprite,int fno,Vector3 fpos,float fdelay)
            {
                m_Time = fdelay;

                m_Number = new GameObject(fno.ToString());                
                m_Number.transform.SetParent(parent,false);
                m_Number.transform.localPosition = fpos;

                m_BasePos = fpos;

                CreateRender(psprite);
                         
            }
            public void Update(float faddtime)
            {
                switch(m_Step)
                {
                case 0:
                        m_Time -= faddtime;
                        if(m_Time <= 0.0f)
                        {
                            m_Time = 0.4f;
                            m_Step ++;
                        }
                    break;
                case 1:
                        m_Time -= faddtime;
                        if(m_Time <= 0.0f)
                        {
                            m_Time = 0.0f;
                            m_Step = 2;
                        }
                        // The lift is sin(π·t/0.4)·8 above the base, with t counting down from
                        // 0.4: 0 at the start, 8 units at t 0.2 and 0 again at the end.
                        m_Number.transform.localPosition 
                            = Vector3.up * Mathf.Sin((float)(m_Time/0.4f)*Mathf.PI) * 8.0f + m_BasePos;
                        
                        // Alpha is 10·(0.4 − t), rising from 0 at t 0.4 to 1 at t 0.3, and it
                        // stays at 1 for the rest of the hop.
                        if(m_Time < 0.3f)
                        {
                            SetFade(1.0f);
                        }
                        else
                        {
                            SetFade(10.0f * (0.4f - m_Time));
                        }
                    break;
                case 2:
                        
                    break;
                case 3:
                    m_Time -= faddtime;
                    // Starting from 1.0, the digit stays fully visible for the first half second,
                    // then alpha falls as 2·t, e.g. 0.5 at t 0.25.
                    if(m_Time < 0.5f)
                    {
                        SetFade(m_Time*2.0f);
                    }
                    break;
                }

                return;
            }
            public void SetFadeOut()
            {
                m_Step = 3;
                m_Time = 1.0f;
            }
            private void SetFade(float falpha)
            {
                Color col = Color.white;
                col.a = falpha;
                m_Render.SetColor(col);
            }

            private void CreateRender(Sprite psprite)
            {
                float tu1,tu2,tv1,tv2;

                Color fcolor = Color.white;
                fcolor.a = 0.0f;

                TownPartsCanvasRender p_mesh_c;
              
  

                // UVs are the sprite's texture rect divided by texture size; e.g. rect x 64 and
                // width 32 in a 256-wide texture give u from 0.25 to 0.375.
                tu2 = (psprite.textureRect.x+psprite.textureRect.width)/psprite.texture.width;
                tu1 = (psprite.textureRect.x)/psprite.texture.width;
                tv2 = (psprite.textureRect.y+psprite.textureRect.height)/psprite.texture.height;
                tv1 = psprite.textureRect.y/psprite.texture.height;
                               


                m_Render = m_Number.AddComponent<TownPartsCanvasRender>();
                p_mesh_c = m_Render;

                

                // An 18 by 20 quad hanging down from the digit's position. Its vertices run
                // top-left, top-right, bottom-left, bottom-right and form triangles 0-1-2 and
                // 1-3-2. The top vertices take the upper v, and alpha 0 keeps the digit hidden
                // until its hop.
                p_mesh_c.SetMesh(
                    new Vector3[]{
                        new Vector3(-9.0f,0.0f,0.0f),
                        new Vector3(9.0f,0.0f,0.0f),
                        new Vector3(-9.0f,-20.0f,0.0f),
                        new Vector3(9.0f,-20.0f,0.0f),
                    },
                    new Vector2[]{
                        new Vector2(tu1,tv2),
                        new Vector2(tu2,tv2),
                        new Vector2(tu1,tv1),
                        new Vector2(tu2,tv1),
                    },
                    new int[]{0,1,2,1,3,2}
                    ,fcolor
                    ,psprite.texture
                    );
              return;
            }               
        }
        public TownPartsGetItem(TownBuilder pbuilder,ComItemUpState.eUpCategory fcategory,int fnum,Vector3 fpos
                                ,float fdelaytime)
        {
            m_Builder = pbuilder;
            
            // The popup stays inactive until step 0 of PartsUpdate has used up the start delay.
            m_Object = m_Builder.GetGeneralObj(eTownObjectType.GET_ITEM);
            m_Object.transform.position = fpos;
            m_Object.SetActive(false);
            m_Active = true;

            m_Time = fdelaytime;


            m_Message = m_Object.GetComponentsInChildren<Text>();
            m_TitleImage = m_Object.GetComponentInChildren<Image>();
            TownResourceBind bind = m_Object.GetComponent<TownResourceBind>();

            // When IsEnableUpdate is false, PartsUpdate does nothing and keeps the action alive,
            // freezing every timer.
            IsEnableUpdate = true;
            int i;
            Color col;

            string message = string.Empty;
            // Item and Money hide the title image, while Stamina, Point and FriendShip show an
            // icon from the resource bind table. Any other category leaves the message empty and
            // the image untouched.
            switch (fcategory)
            {
                case ComItemUpState.eUpCategory.Item:
                    message = FldMessageUtil.GetMessage((int)eDBMessageListID.GET_FIELD_MASSAGE);
                    this.m_TitleImage.sprite = null;
                    this.m_TitleImage.enabled = false;
                    break;
                case ComItemUpState.eUpCategory.Money:
                    message = FldMessageUtil.GetMessage((int)eDBMessageListID.GET_FIELD_GOLD);
                    this.m_TitleImage.sprite = null;
                    this.m_TitleImage.enabled = false;
                    break;
                case ComItemUpState.eUpCategory.Stamina:
                    message = FldMessageUtil.GetMessage((int)eDBMessageListID.GET_FIELD_STAMINA);
                    this.m_TitleImage.enabled = true;
                    m_TitleImage.sprite = bind.m_Table[(int)eTownResourceID.ICON_STAMINA].m_Res as Sprite;
                    break;
                case ComItemUpState.eUpCategory.Point:
                    message = FldMessageUtil.GetMessage((int)eDBMessageListID.GET_FIELD_POINT);
                    this.m_TitleImage.enabled = true;
                    m_TitleImage.sprite = bind.m_Table[(int)eTownResourceID.ICON_CHARACOIN].m_Res as Sprite;
                    break;
                case ComItemUpState.eUpCategory.FriendShip:
                    message = FldMessageUtil.GetMessage((int)eDBMessageListID.GET_FIELD_FRINDSHIP);
                    this.m_TitleImage.enabled = true;
                    m_TitleImage.sprite = bind.m_Table[(int)eTownResourceID.ICON_ARUMADILO].m_Res as Sprite;
                    break;
                default:
                    break;
            }
            // Every text starts fully transparent so that step 1 can fade it in.
            for (i = 0; i < m_Message.Length; i++)
            {
                m_Message[i].text = message;
                col = m_Message[i].color;
                col.a = 0.0f;
                m_Message[i].color = col;
                m_Message[i].enabled = true;

            }
            // The title image also starts transparent; SetFontFade drives it together with the
            // texts.
            this.m_TitleImage.color = new Color(m_TitleImage.color.r, m_TitleImage.color.g, m_TitleImage.color.b,0.0f);

            m_BasePos = fpos;

            int digitnum;
            int bai = fnum;
            
            //桁の探査
            if(fnum != 0)
            {

                // Counts decimal digits, e.g. 305 gives 3, and zero counts as one digit. A
                // negative amount skips the loop and gives 0 digits, so no numbers are built.
                digitnum=0;
                while(bai > 0)
                {
                    bai /= 10;
                    digitnum ++;
                }
            }
            else
            {
                digitnum = 1;
            }
            // Digits are laid out right to left starting 18 units per digit to the right: for 305
            // the ones digit sits at x 54, tens at 36 and hundreds at 18.
            Vector3 workpos = Vector3.right*18.0f*(float)digitnum;

            m_NumberNum = digitnum;

            m_Number = new NumberState[digitnum];

            if(fnum != 0)
            {
                digitnum = 0;
                bai = fnum;
                while(bai > 0)
                {
                    // The bind table entry at the digit's value supplies its sprite. Each higher
                    // digit starts 0.09 seconds later, so the hop ripples leftward.
                    m_Number[digitnum].SetUpNumber(m_Object.transform,bind.m_Table[(bai%10)].m_Res as  Sprite,bai%10,workpos,fdelaytime+((float)digitnum*0.09f));
                    bai /= 10;
                    digitnum ++;
                    workpos.x -= 18.0f;
                }
            }
            else
            {
                m_Number[0].SetUpNumber(m_Object.transform,bind.m_Table[(0)].m_Res as  Sprite,0,workpos,fdelaytime);
            }

        }
        public bool IsEnableUpdate
        {
            get;
            set;
        }

        public override bool PartsUpdate()
        {
            if(!this.IsEnableUpdate)
            {
                return true;
            }
            int i;
            switch(m_Step)
            {
            // Step 0 counts down the same start delay the digits use, then shows the object.
            case 0:
                    m_Time -= Time.deltaTime;
                if(m_Time <= 0.0f)
                {
                    m_Object.SetActive(true);
                    m_Step ++;
                    m_Time = 0.15f;
                }
                break;
            case 1:
                    // Alpha is 1 − t/0.15, running from 0 as the step starts to 1 at its end.
                    SetFontFade(1.0f - (m_Time/0.15f));
                    
                    m_Time -= Time.deltaTime;
                    if(m_Time <= 0.0f)
                    {
                        SetFontFade(1.0f);
                        
                        m_Step ++;
                        m_Time = 0.8f;
                    }
                    else
                    {
                        SetFontFade(1.0f - (m_Time/0.15f));
                    }
                    break;
            case 2:
                    m_Time -= Time.deltaTime;
                    if(m_Time <= 0.0f)
                    {
                        // After the 0.8-second hold, every digit starts its own one-second fade,
                        // in step with the popup's rise below.
                        for(i=0;i < m_NumberNum;i++)
                        {
                            m_Number[i].SetFadeOut();
                        }
                        
                        m_Step ++;
                        m_Time = 1.0f;
                    }
                    break;
            case 3:
                    // Over the final second the popup rises one world unit above its base (t 1 → 0
                    // gives offset 0 → 1), and the text fades during the last half second.
                    m_Object.transform.position =  Vector3.up * (1.0f - m_Time) + m_BasePos;
                
                if(m_Time < 0.5f)
                {
                    SetFontFade(m_Time*2.0f);
                }

                m_Time -= Time.deltaTime;
                if(m_Time <= 0.0f)
                {
                    // The object is handed to the builder and the reference is cleared, since this
                    // action must not use it afterward.
                    m_Builder.ReleaseCharaMarker(m_Object);
                    m_Object = null;
                    m_Active = false;
                }
               break;                      
            }

            // Digits advance on every update, including during step 0, so their delays count from
            // construction just like the popup's.
            for(i=0;i < m_NumberNum;i++)
            {
                m_Number[i].Update(Time.deltaTime);
            }

            return m_Active;
		}

        #region 外部設定関数
        /// <summary>
        /// Sets alpha on every text and on the title image, keeping their RGB.
        /// </summary>
        private void SetFontFade(float falpha)
        {
            int i;
            for (i = 0; i < m_Message.Length; i++)
            {
                Color col = m_Message[i].color;
                col.a = falpha;        
                m_Message[i].color = col;
            }
            Color col_t = m_TitleImage.color;
            col_t.a = falpha;
            m_TitleImage.color = col_t;
            return;
        }
		#endregion // 外部設定関数

	}
}
