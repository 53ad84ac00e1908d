using System.Collections.Generic;
using Renvitor;
using UnityEngine;



// マジック＆魔法石ガチャ部分
partial class gameSystem : MonoBehaviour
{
    private partial class CMenuGacya : CMenuBase
    {
        private CSlideList _slideList = null;
        private List<int> _indexList;
        private List<string> _urlList;
        private List<string> _iconList;
        private CWebImage[] m_aWebImg;
        private CWebImage[] m_aWebIcn;
        private int _slideListSelNo;
        private int _slideListButtonResult;
        private int m_iStoneDetailStep;
        private bool m_bGacyaActive;
        private string m_GacyaMenuEfeName;
        private GachaBtn[] m_Btn;
        private int _drawMode;
        private CMagicStoneShopList m_Shop;

        private MdTapTbl[] _back_tap = new MdTapTbl[]
        {
            new MdTapTbl(CLayoutSetting.BtnBackX, CLayoutSetting.BtnBackY, 31, 19, "", 759, 32, -1)
        };
        private MdTapTbl[] _ng_1cnt_tap = new MdTapTbl[]
        {
            new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY + 40, 22, 10, ETapNew.Square, ETapNewState.Negative, "キャンセル", (string)null, 22, 0, -1),
            new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY + 40, 23, 11, ETapNew.Square, ETapNewState.Positive, "引く", (string)null, 22, 0, -1)
        };
        private MdTapTbl[] _notEnough_tap = new MdTapTbl[]
        {
            new MdTapTbl(CLayoutSetting.DialogBtnX, CLayoutSetting.DialogBtnY + 40, 22, 10, ETapNew.Square, ETapNewState.Negative, "キャンセル", (string)null, 22, 0, -1)
        };
        private MdTapTbl[] _notEnoughStone_tap = new MdTapTbl[]
        {
            new MdTapTbl(CLayoutSetting.DialogNoX, CLayoutSetting.DialogBtnY + 40, 22, 10, ETapNew.Square, ETapNewState.Negative, "キャンセル", (string)null, 22, 0, -1),
            new MdTapTbl(CLayoutSetting.DialogYesX, CLayoutSetting.DialogBtnY + 40, 23, 11, ETapNew.Square, ETapNewState.Positive, "ショップ", (string)null, 22, 0, -1)
        };
        private MdTapTbl[] m_aWebBackTap = new MdTapTbl[]
        {
            new MdTapTbl(1002, 0, 12, 0, ETapNew.Diamond, ETapNewState.Negative, "閉じる", (string)null, 18, 0, -1)
        };
        private int m_BtnItemNo = -1;

#if GUI_ON
#else
        // mc_asTestURL[1-3]は、確認の為のダミー
        private static readonly string[] mc_asTestURL = new string[]
        {
            "http://www.gamestudio.example/images/main_01.jpg",
            "http://www.gamestudio.example/images/main_magifli.jpg",
            "http://www.gamestudio.example/images/main_maplusplus.jpg",
            "http://www.gamestudio.example/images/main_mj.jpg"
        };

  
        private static readonly int 
            DZ_BTN_L = 486,DZ_BTN_C = 618,DZ_BTN_R = 752,
            DZ_BTN_Y = 450;
        private static readonly int
            DZ_BTN_W = 241,DZ_BTN_H = 85;
        private static readonly int[]
            DZ_BTN_X = new int[] { DZ_BTN_L, DZ_BTN_C, DZ_BTN_R };
        private static readonly int
            DZ_BTN_DET_X = -30, DZ_BTN_DET_Y = 530,
            DZ_BTN_DET_W = 134, DZ_BTN_DET_H = 70;

#endif

        public override void Init()
        {
            // キャラ描画用のビュー切り替え
            if (null != g.L2DCam)
            {
                g.L2DCam.DeleteL2D();
            }


            g.gameLibWork.not_flip_cnt = 2;
            base.Init();

            _indexList = new List<int>();
            _urlList = new List<string>();
            _iconList = new List<string>();

            m_iStoneDetailStep = 0;
            m_bGacyaActive = false;
            _slideList = new CSlideList();
            m_Btn = ArrayExtension.Create<GachaBtn>(3);
            m_BtnItemNo = -1;

            m_Shop = new CMagicStoneShopList();

            _drawMode = 2;

            g._backGround.ChangeNormal(CBackGround.BG_GACHA_NORMAL); // ガチャ背景

            Phase = 1;

            GSYS.gacha_list_get(!CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_1ST_GACYA));

            _back_tap[0].SetSe(302);
        }

        public override void Exit()
        {
            // キャラ描画用のビュー切り替え
            if (null != g.L2DCam)
            {
                g.L2DCam.StartLoad(0);
            }
            

            g.gameLibWork.not_flip_cnt = 1;


            g.mdHideBtmText(true);

            CMenuDirect.Exit();

            _killEfe();

            _slideList.Exit();
            _slideList = null;

            m_Btn = null;
            m_BtnItemNo = -1;
            m_Shop = null;

            _indexList.Clear();
            _indexList = null;

            _urlList.Clear();
            _urlList = null;

            _iconList.Clear();
            _iconList = null;

            //WEB部分
            if (m_aWebImg != null)
            {
                for (int iCount = 0; iCount < m_aWebImg.Length; ++iCount)
                {
                    if (m_aWebImg[iCount] == null) continue;	// 遠いガチャの画像は捨ててある
                    m_aWebImg[iCount].Exit();
                    if (m_aWebIcn[iCount] != null)
                    {
                        m_aWebIcn[iCount].Exit();
                    }
                }
            }
            m_aWebImg = null;
            m_aWebIcn = null;

            g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
        }
    }
}
