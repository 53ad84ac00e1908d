/*
 * Lays out the sort-menu buttons for the sort control, runs a modal error window and a belt-style
 * notice, downloads web images and draws them as sprites, and runs a sliding strip of information
 * banners. CBannerCtrl is driven by calling Exec repeatedly after Start. Its step machine fetches
 * the banner table, filters and sorts it, then creates one CWebImage per banner. The images are
 * registered as textures once every download is done, and the strip then handles taps, automatic
 * scrolling and an optional web view. CErrorWindow and CWebImage keep their own state and reach
 * the shared gameSystem through the static g property.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public partial class gameSystem
{
    /// <summary>
    /// ソートボタン制御
    /// </summary>
    public partial class CSortCtrl
    {
        /// <summary>
        /// Selects which table SetSortTap builds. GIRL is 0 and ITEM is 8, and NONE builds no
        /// buttons.
        /// </summary>
        public enum EZ_SORT_MODE : int
        {
            NONE = -1,
            GIRL = 0,
            GIRL_CATALOGUE,
            GIRL_AWAKE,
            MAGIC,
            MAGIC_CATALOGUE,
            MAGIC_EQUIP,
            ENEMY_CATALOGUE,
            PRESENT,
            ITEM,
        }

        /// <summary>
        /// Each value below MODE_NUM is a button index: it indexes mc_asGirlSort and is added to
        /// the trigger bases. MODE_NUM is the button count, 11 here, because OBTAIN through PARTY
        /// run 0 to 10.
        /// </summary>
        public enum EZ_GIRL_SORT : int
        {
            NONE = -1,
            OBTAIN = 0,
            LV,
            HP,
            MP,
            MA,
            MD,
            ATTR,
            RANK,
            CATALOGUE,
            PRICE,
            PARTY,
            MODE_NUM,
        };

        /// <summary>
        /// Gives CATALOGUE, ATTR and RANK, so MODE_NUM is 3 buttons. EZ_AWAKE_SORT below also has
        /// 3.
        /// </summary>
        public enum EZ_GIRL_CAT_SORT : int
        {
            NONE = -1,
            CATALOGUE = 0,
            ATTR,
            RANK,
            MODE_NUM,
        }

        public enum EZ_AWAKE_SORT : int
        {
            NONE = -1,
            CATALOGUE = 0,
            ATTR,
            AWAKE,
            MODE_NUM,
        }

        /// <summary>
        /// MODE_NUM is 7 buttons, OBTAIN through EXP.
        /// </summary>
        public enum EZ_MAGIC_SORT : int
        {
            NONE = -1,
            OBTAIN = 0,
            ATTR,
            RANK,
            TYPE,
            CATALOGUE,
            PRICE,
            EXP,
            MODE_NUM,
        };

        public enum EZ_MAGIC_CAT_SORT : int
        {
            NONE = -1,
            CATALOGUE = 0,
            ATTR,
            MODE_NUM,
        }

        /// <summary>
        /// Keeps the same order as EZ_MAGIC_SORT with EQUIP appended after EXP, so MODE_NUM is 8.
        /// </summary>
        public enum EZ_MAGIC_EQ_SORT : int
        {
            NONE = -1,
            OBTAIN = 0,
            ATTR,
            RANK,
            TYPE,
            CATALOGUE,
            PRICE,
            EXP,
            EQUIP,
            MODE_NUM,
        };

        public enum EZ_ENEMY_CAT_SORT : int
        {
            NONE = -1,
            CATALOGUE = 0,
            ATTR,
            MODE_NUM,
        }

        /// <summary>
        /// Two buttons, OBTAIN and LIMIT. EZ_ITEM_SORT below has only one.
        /// </summary>
        public enum EZ_PRESENT_SORT : int
        {
            NONE = -1,
            OBTAIN = 0,
            LIMIT,
            MODE_NUM,
        };

        public enum EZ_ITEM_SORT : int
        {
            NONE = -1,
            CATALOGUE = 0,
            MODE_NUM,
        }

        enum EZ_SORT_STEP : int
        {
            IDLE = 0,		//!< キー入力待ち
            READY,		//!< インジケーター表示までの猶予
            RUN,		//!< ソート処理実行
            TERM,		//!< キー入力待ち
        }

        /// <summary>
        /// ソートボタンを生成
        /// </summary>
        void SetSortTap()
        {
            // Spacing of the button grid: 144 between columns and 80 between rows.
            int iDefPosX = 144;
            int iDefPosY = 80;

            // Origin of the grid, taken from the sort window position plus KEY_DIR offsets.
            int iTapPosX = mc_iSortWinPosX + KEY_DIR_20;
            int iTapPosY = mc_iSortWinPosY + KEY_DIR_20 + KEY_DIR_SHARP - KEY_DIR_4 - KEY_DIR_4;
            // Every case runs the same loop and differs only in the button count and the label
            // table. Adding a sort mode needs a case here, an enum with MODE_NUM and a label array
            // at least MODE_NUM long.
            switch (m_eSortMode)
            {
                case EZ_SORT_MODE.GIRL:
                    int iNum1 = (int)EZ_GIRL_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum1];
                    // Buttons fill four per row: index i goes to column i % 4 and row i / 4. For
                    // example, i = 5 lands one column and one row from the origin, at 144 +
                    // iTapPosX and 80 + iTapPosY. GIRL's 11 buttons make rows of 4, 4 and 3. Both
                    // triggers are offset by i, so a tap maps back to the enum value.
                    for (int i = 0; i < iNum1; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asGirlSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.GIRL_CATALOGUE:
                    int iNum2 = (int)EZ_GIRL_CAT_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum2];
                    for (int i = 0; i < iNum2; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asGirlCatSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.GIRL_AWAKE:
                    int iNum3 = (int)EZ_AWAKE_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum3];
                    for (int i = 0; i < iNum3; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asAwakeSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.MAGIC:
                    int iNum4 = (int)EZ_MAGIC_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum4];
                    for (int i = 0; i < iNum4; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asMagicSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.MAGIC_CATALOGUE:
                    int iNum5 = (int)EZ_MAGIC_CAT_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum5];
                    for (int i = 0; i < iNum5; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asMagicCatSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.MAGIC_EQUIP:
                    int iNum6 = (int)EZ_MAGIC_EQ_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum6];
                    for (int i = 0; i < iNum6; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asMagicEqSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.ENEMY_CATALOGUE:
                    int iNum7 = (int)EZ_ENEMY_CAT_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum7];
                    for (int i = 0; i < iNum7; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asEnemyCatSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.PRESENT:
                    int iNum8 = (int)EZ_PRESENT_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum8];
                    for (int i = 0; i < iNum8; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asPresentSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                case EZ_SORT_MODE.ITEM:
                    int iNum9 = (int)EZ_ITEM_SORT.MODE_NUM;
                    m_aSortMenuTap = new MdTapTbl[iNum9];
                    for (int i = 0; i < iNum9; i++)
                    {
                        // ソートと連動したトリガー
                        m_aSortMenuTap[i] = new MdTapTbl(iDefPosX * (i % 4) + iTapPosX, iDefPosY * (i / 4) + iTapPosY,
                            mc_iDefKeyTrig + i, mc_iDefSortTrig + i,
                            ETapNew.Diamond, ETapNewState.Negative,
                            mc_asItemSort[i], null, KEY_DIR_10,
                            0, -1);
                    }
                    break;
                // NONE creates no new array, so m_aSortMenuTap keeps whatever it held before this
                // call.
                case EZ_SORT_MODE.NONE:
                    break;
            }
            // Applies KEY_DIR_10 to every button created above through SetFontSize.
            foreach (var tap in m_aSortMenuTap)
            {
                tap.SetFontSize(KEY_DIR_10);
            }
        }
    }
    /// <summary>
    /// エラー表示コントローラー
    /// </summary>
    public class CErrorWindow
    {
        /// <summary>
        /// Loaded once in the constructor. OpenAsk cuts the panel sprite from it each time it
        /// opens.
        /// </summary>
        private Texture2D m_texWin;
        /// <summary>
        /// Holds the one open window or belt. While it is set, Open and OpenAsk return without
        /// creating a second one.
        /// </summary>
        private GameObject m_ErrWinObj;
        private GameObject m_ParentObj;
        /// <summary>
        /// Set only by OpenAsk. SetText uses it to tell a window from a belt.
        /// </summary>
        private CZCommonWindow m_WinScript;
        /// <summary>
        /// Set only by Open, for the belt prefab.
        /// </summary>
        private CZErrorBelt m_BltScript;
        /// <summary>
        /// Becomes true only when the OK button runs Retry. Both open paths and InitRetry clear it.
        /// </summary>
        private bool m_bRetry;

        public CErrorWindow()
        {
            m_ErrWinObj = null;
            m_WinScript = null;
            m_BltScript = null;
            // The window is parented under this canvas. Exit calls GetComponent on it without a
            // null check, so the object must exist.
            m_ParentObj = GameObject.Find("ErrWinCanvas");
            GameObject camera = GameObject.Find("ErrWinCamera");
            // The camera is attached only when both the canvas and the camera objects are found.
            if (m_ParentObj != null && camera != null)
                m_ParentObj.GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>();
            m_texWin = Resources.Load<Texture2D>("menu/windowR");
            m_bRetry = false;
        }
        /// <summary>
        /// Looks up the shared gameSystem on every access instead of caching it.
        /// </summary>
        private static gameSystem g => Renvitor.Wk.game_system;


        //==================================
        /// <summary>
        /// 開いているかどうか
        /// </summary>
        /// <returns>trueならば開いている</returns>
        public bool IsActive()
        {
            // Uses Unity's overloaded null comparison, so a destroyed window object also reads as
            // not open.
            if (m_ErrWinObj != null)
                return true;
            return false;
        }

        /// <summary>
        /// Callers poll this after the window is dismissed to learn whether OK was chosen.
        /// </summary>
        public bool IsRetry()
        {
            return m_bRetry;
        }
        public void InitRetry()
        {
            m_bRetry = false;
        }

        //==================================
        /// <summary>
        /// 終了
        /// </summary>
        public void Exit()
        {
            // The GameObject bool conversion skips Destroy when the object is missing or already
            // destroyed.
            if(m_ErrWinObj){ UnityEngine.Object.Destroy(m_ErrWinObj); }
            m_ErrWinObj = null;
            m_WinScript = null;
            // Detaches the camera the constructor gave the canvas. Nothing else in this class
            // reassigns it.
            m_ParentObj.GetComponent<Canvas>().worldCamera = null;

            // Raises the GSYS resource-unload request, with its count set to 3, each time the
            // window exits.
            GSYS.res_unload_req_flg = 1;
            GSYS.res_unload_dis_cnt = 3;
        }

        //==================================
        /// <summary>
        /// チュートリアル用のエラー処理（OKのみ）
        /// </summary>
        public void Open(string strText = "")
        {
            // Only one window per instance: a second Open while one exists is ignored, text
            // included.
            if (m_ErrWinObj != null)
                return;

            m_bRetry = false;
            // The belt prefab has no buttons, so m_bRetry stays false for this path.
            m_ErrWinObj = UnityEngine.Object.Instantiate(
                Resources.Load("Prefabs/Pref_ErrBelt"), Vector3.zero, Quaternion.identity) as GameObject;
            m_BltScript = m_ErrWinObj.GetComponent<CZErrorBelt>();
            // Cuts a fixed region of the caution texture for the belt image.
            Sprite sp = Sprite.Create(
                Resources.Load<Texture2D>("menu/caution"),
                new Rect(0f, 42f, 1024f, 86f), Vector2.zero);
            m_ErrWinObj.transform.FindChild("ImgBelt").GetComponent<Image>().sprite = sp;
            m_ErrWinObj.name = "ErrorBelt";

            m_ErrWinObj.transform.SetParent(m_ParentObj.transform);
            m_ErrWinObj.transform.localPosition = Vector3.zero;
            m_ErrWinObj.transform.localRotation = Quaternion.Euler(Vector3.zero);

            // m_BltScript has just been set, so SetText forwards the text to the belt script.
            SetText(strText, KEY_DIR_18);
            // Set true by both open paths and cleared again in Close.
            Renvitor.Wk.game_system.SilentGirl = true;
        }
        
        //==================================
        /// <summary>
        /// 通信エラーウィンドウを開く
        /// </summary>
        public void OpenAsk(string strText = "", string strOK = "はい", string strNG = "いいえ",
                            int iMainFontSize = 32, int iOKFontSize = 24, int iNGFontSize = 24)
        {
            // Same single-window guard as Open.
            if (m_ErrWinObj != null)
                return;

            m_bRetry = false;
            m_ErrWinObj = UnityEngine.Object.Instantiate(
                Resources.Load("Prefabs/Pref_WinCommon"), Vector3.zero, Quaternion.identity) as GameObject;
            m_WinScript = m_ErrWinObj.GetComponent<CZCommonWindow>();
            m_ErrWinObj.name = "ErrorWindow";
            // Moves the root, each Image's object and every TextMesh under those images to the
            // ErrorWin layer. A TextMesh that is not under an Image keeps its layer.
            m_ErrWinObj.layer = LayerMask.NameToLayer("ErrorWin");
            foreach(var image in m_ErrWinObj.GetComponentsInChildren<Image>())
            {
                image.gameObject.layer = LayerMask.NameToLayer("ErrorWin");
                foreach(var text in image.GetComponentsInChildren<TextMesh>())
                {
                    text.gameObject.layer = LayerMask.NameToLayer("ErrorWin");
                }
            }
            m_ErrWinObj.transform.SetParent(m_ParentObj.transform);
            m_ErrWinObj.transform.localPosition = Vector3.zero;
            m_ErrWinObj.transform.localRotation = Quaternion.Euler(Vector3.zero);

            // ウィンドウ
            Image img = m_ErrWinObj.transform.FindChild("Panel").GetComponent<Image>();
            img.sprite = Sprite.Create(m_texWin, new Rect(0, 0, 612, 364), Vector2.zero);

            // GETウィンドウと同様の作りにするため
            Transform btn_yes = m_ErrWinObj.transform.FindChild("BtnOK");
            Transform btn_no = m_ErrWinObj.transform.FindChild("BtnNG");
            // An empty NG label centers the OK button at x = 0 and hides the NG image. The empty
            // OK label below does the mirror.
            if(strNG == string.Empty)
            {
                Vector3 pos = btn_yes.localPosition;
                pos.x = 0f;
                btn_yes.localPosition = pos;
                m_ErrWinObj.transform.FindChild("BtnNG").GetComponent<Image>().enabled = false;
            }
            if(strOK == string.Empty)
            {
                Vector3 pos = btn_no.localPosition;
                pos.x = 0f;
                btn_no.localPosition = pos;
                m_ErrWinObj.transform.FindChild("BtnOK").GetComponent<Image>().enabled = false;
            }

            // Both buttons take their sprites from one texture, using two 200x80 rectangles that
            // differ only in y.
            Texture2D tex = Resources.Load<Texture2D>("menu/sys08");
            Rect r = new Rect(415, 943, 200, 80);
            Rect r2 = new Rect(415, 861, 200, 80);
            img = btn_yes.GetComponent<Image>();
            img.sprite = Sprite.Create(tex, r, Vector2.zero);
            img = btn_no.GetComponent<Image>();
            img.sprite = Sprite.Create(tex, r2, Vector2.zero);

            // The left text carries the NG label and the right text carries the OK label.
            m_WinScript.GetTextL().fontSize = iNGFontSize;
            m_WinScript.GetTextL().text = strNG;
            m_WinScript.GetTextL().color = new Color(0.21568628f, 0f, 0f);
            m_WinScript.GetTextR().fontSize = iOKFontSize;
            m_WinScript.GetTextR().text = strOK;
            m_WinScript.GetTextR().color = new Color(0.21568628f, 0f, 0f);
            // OK leads to Retry and NG leads to Close. Each OpenAsk builds a new prefab, so the
            // listeners are not stacked on one button.
            btn_yes.GetComponent<Button>().onClick.AddListener(delegate () { this.Retry(); });
            btn_no.GetComponent<Button>().onClick.AddListener(delegate () { this.Close(); });
            
            SetText(strText, iMainFontSize);
            Renvitor.Wk.game_system.SilentGirl = true;
        }

        //==================================
        /// <summary>
        /// エラーウィンドウを閉じる
        /// </summary>
        void Close()
        {
            // Plays sound 302, clears the retry flag and hands the window to the NG button's
            // BeTerm. m_ErrWinObj itself is not nulled here.
            Velroren.SndDrv.se_req_num(302);
            m_bRetry = false;
            m_ErrWinObj.transform.FindChild("BtnNG").GetComponent<CZButton>().BeTerm(m_ErrWinObj);
            m_WinScript = null;
            m_BltScript = null;
            Renvitor.Wk.game_system.SilentGirl = false;
        }
		//==================================
		/// <summary>
		/// エラーウィンドウを再試行
		/// </summary>
		void Retry()
        {
            // Plays sound 301 and sets m_bRetry so IsRetry reports true. Unlike Close, it leaves
            // SilentGirl and m_BltScript unchanged.
            Velroren.SndDrv.se_req_num(301);
            m_bRetry = true;
            m_ErrWinObj.transform.FindChild("BtnOK").GetComponent<CZButton>().BeTerm(m_ErrWinObj);
            m_WinScript = null;
        }
        //==================================
        /// <summary>
        /// メッセージ
        /// </summary>
        public void SetText(string strText, int iFontSize = 30)
        {
            // ウィンドウ
            if (m_WinScript != null)
            {
                // Text for the common window is anchored upper-center, and its Text child is
                // raised by 72 each time SetText runs.
                m_WinScript.GetMainText().anchor = TextAnchor.UpperCenter;
                Transform text = m_WinScript.transform.FindChild("Panel").FindChild("Text");
                Vector3 pos = text.localPosition;
                pos.y += 72f;
                text.localPosition = pos;
                m_WinScript.GetMainText().fontSize = iFontSize;
                m_WinScript.GetMainText().text = strText;
            }
            // ベルト
            if (m_BltScript != null)
                m_BltScript.SetText(strText);
        }
    }

    /// <summary>
    /// Webイメージ制御
    /// </summary>
    public class CWebImage
    {
        // 変数
        private WWW m_WebData;          //!< WWW
        /// <summary>
        /// Taken from the finished download in SetWebImage and read for the texture size in
        /// DrawWebImage.
        /// </summary>
        private Texture2D m_Texture;    //!< テクスチャ
        /// <summary>
        /// -1 means no registered texture. Release and DrawWebImage test this value.
        /// </summary>
        private int m_iImageId;         //!< イメージナンバー
        //バナー用の変数
        private string m_sURL;
        /// <summary>
        /// Chosen at registration time. It selects which SprReq argument set DrawWebImage uses.
        /// </summary>
        bool m_bTrim;
        //バナーここまで

        // 参照クラス
        private static gameSystem g => Renvitor.Wk.game_system;   //!< gameSystemクラス
        //==================================
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // Resets every field, including the URL, so a later Download has nothing to fetch
            // until SetWWW runs.
            m_WebData = null;
            m_Texture = null;
            m_iImageId = -1;
            m_sURL = string.Empty;
            m_bTrim = false;
        }

        //==================================
        /// <summary>
        /// 開放
        /// </summary>
        public bool Release()
        {
            // Returns true only when a texture had been registered. The URL is kept, so Download
            // can fetch it again afterwards.
            if (m_iImageId != -1)
            {
                g.deleteTexture3(m_iImageId);

                m_WebData = null;
                m_Texture = null;
                m_iImageId = -1;
                return true;
            }
            return false;
        }

        //==================================
        /// <summary>
        /// ダウンロード
        /// </summary>
        public bool Download()
        {
            // Starts the request only when none exists. This pairs with the constructor's
            // bDownload = false, which stores the URL without fetching it.
            if (m_WebData == null)
            {
                SetWWW(m_sURL);
                return true;
            }
            return false;
        }

        //==================================
        /// <summary>
        /// WWWセット
        /// </summary>
        /// <param name="sURL">ファイルのURL</param>
        public void SetWWW(string sURL)
        {
            // Creating the Unity WWW object starts the request at once, and any earlier request
            // object is replaced.
            m_sURL = sURL;
            m_WebData = new WWW(m_sURL);
        }

        //==================================
        /// <summary>
        /// テクスチャのロード準備ができているか
        /// </summary>
        public bool IsReady()
        {
            // False until a request exists and reports isDone. A finished request counts as ready
            // whether or not it succeeded.
            bool bere = false;
            if (m_WebData != null)
            {
                bere = m_WebData.isDone;
            }
            return bere;
        }

        //==================================
        /// <summary>
        /// Webイメージセット
        /// </summary>
        /// <param name="iNo">SpriteWorkGameNo</param>
        public bool SetWebImage(int iNo, bool bTrim = false)
        {
            // Can be called every frame. It returns false until the download is done, then
            // registers the texture once. Later calls return true without registering it again and
            // ignore their bTrim argument.
            if (!IsReady())
            {
                return false;
            }

            if (m_iImageId == -1)
            {
                m_bTrim = bTrim;
                m_Texture = m_WebData.texture;
                // The id returned by makeTexture decides the result: -1 leaves the image
                // unregistered, so the next call tries again.
                m_iImageId = g.makeTexture(iNo, m_Texture, 1); // ミップマップ(falseの方がモザイクにならない)
            }

            return (m_iImageId != -1);
        }

        /// <summary>
        /// Position passed to the last DrawWebImage call, kept for callers to read.
        /// </summary>
        public int X { get; private set; }
        public int Y { get; private set; }

        public void DrawWebImage(int iPosX, int iPosY, int iSizeX = 0, int iSizeY = 0)
        {
            X = iPosX;
            Y = iPosY;

            // 読み込まれていない場合はローディング表示
            if (m_iImageId != -1)
            {
                int iWidth = 100;
                int iHeight = 100;

                // A zero width or height keeps 100 for both scale values.
                if (iSizeX == 0 || iSizeY == 0)
                {
                    iWidth = iHeight = 100;
                }
                else
                {
                    // Converts the requested size into a percentage of the texture size. For
                    // example, 250 over a 500-wide texture gives 50. The cast truncates, so 333
                    // over 1000 gives 33.
                    iWidth  = (int)(iSizeX    / (float)m_Texture.width  * 100);
                    iHeight = (int)(iSizeY / (float)m_Texture.height * 100);
                }

                // Both calls pass the same id, position and percentages and differ only in the
                // other SprReq arguments.
                if (m_bTrim) // SpriteWork側でトリミング
                {

                    g.SprReq(m_iImageId, iPosX, iPosY ,1, 0, iSizeX, iSizeY ,0, 0, iWidth, iHeight, 0, -1, 0);
                }
                else // 縮尺で拡大縮小＆中央揃え
                {
                    g.SprReq(m_iImageId, iPosX, iPosY, -1, -1, -1, -1, 0, 0, iWidth, iHeight, 0, -1, 0);
                }

            }
            else
            {
                // A filled rectangle of the requested size stands in for the image until the
                // texture is registered.
                g.fillRectRGB(iPosX, iPosY, iSizeX, iSizeY, unchecked((int)0xAF4F4F4F), 0, 1);
                
                g.mdStringSize(KEY_DIR_12);
                g.mdStringColor(-1);

                string str = string.Empty;  // Loadingの後に続く"."を格納する文字列
                // The dot count follows the clock: Second % 4 gives 0 to 3. At second 7 that is 3
                // extra dots, so the text reads "Loading....", and the cycle repeats every four
                // seconds.
                for (int i = 0; i < DateTime.Now.Second % 4; i++)
                {
                    str += ".";
                }

                // Horizontal start is the rectangle's center minus 72, which is 3 * 24.
                g.mdStringDraw("Loading." + str, iPosX + iSizeX / 2 - 3 * 24, iPosY + iSizeY / 2 - KEY_DIR_0, 4);
            }
        }

        //==================================
        /// <summary>
        /// 終了
        /// </summary>
        public void Exit()
        {
            // Release first, so the texture id is still known when it is freed, then a full reset.
            Release();
            Initialize();
        }

        //==================================
        // コンストラクタ
        public CWebImage(string sURL = "", bool bDownload = true)
        {
            // An empty URL leaves the instance idle. Otherwise bDownload chooses between fetching
            // at once and storing the URL for Download.
            Initialize();
            if (sURL != string.Empty)
            {
                if (bDownload)
                {
                    SetWWW(sURL);
                }
                else
                {
                    m_sURL = sURL;
                }
            }
        }
        /// <summary>
        /// True until SetWebImage succeeds, and again after Release or Exit.
        /// </summary>
        public bool IsTexEmpty()
        {
            return m_Texture == null;
        }
    }

    /// <summary>
    /// インフォメーションバナー制御
    /// </summary>
    public partial class CBannerCtrl
    {
        /// <summary>
        /// The order matters: Exec animates only steps above STEP_READY, and IsBusy reports true
        /// only for steps above STEP_TERM.
        /// </summary>
        enum EZ_BANNER_SEQ
        {
            STEP_INIT = 0,
            STEP_READY,
            STEP_IDLE,
            STEP_TERM,
            STEP_WEBVIEW,
            STEP_ERROR,
        }

        // 定数
        static readonly int mc_iPictSizeX = 250;
        static readonly int mc_iPictSizeY = 140;
        /// <summary>
        /// These circle settings are passed unchanged to SetCircle when the slide list is built.
        /// </summary>
        static readonly int mc_iCircleY = 0;
        static readonly int mc_iCircleW = 16;
        static readonly int mc_iCircleH = 16;
        static readonly int mc_iCirclePad = 2;
        static readonly int mc_iCirclePtnOn = 45;
        static readonly int mc_iCirclePtnOff = 49;
        /// <summary>
        /// Resting position of the banner strip. m_vCurPos starts 1136 to its right and eases onto
        /// it.
        /// </summary>
        readonly Vector2 m_vDstPos = new Vector2(886, 62);

        // 変数
        EZ_BANNER_SEQ m_eStep;
        /// <summary>
        /// m_aWebImg, m_OriginBannerList and m_abNew share one index per banner after sorting, and
        /// the slide list's ItemNo indexes the same order.
        /// </summary>
        List<CWebImage> m_aWebImg;
        List<GSYS.BANNER> m_OriginBannerList;
        /// <summary>
        /// New flags, filled by CheckBannerNewOld.
        /// </summary>
        bool[] m_abNew;
        CBannerList  _slideList;
        /// <summary>
        /// Counts scroll-enabled calls of EventBannerRun since the last advance or user
        /// interaction.
        /// </summary>
        int _nextWait;
        int m_iSelected;    //!< 選択しているバナー
        int m_iDrawCount;
        bool m_bBannerActive;  //!< バナーが有効か
        /// <summary>
        /// False scrolls forward with NextItem and true scrolls back with PrevItem. It flips at
        /// either end.
        /// </summary>
        bool m_bReverse;
        /// <summary>
        /// 1 or 2 for the supported menus, and -1 when the type must be taken from the current
        /// menu.
        /// </summary>
        int m_iListType;
        Vector2 m_vCurPos;
        /// <summary>
        /// The only tap checked while the web view is shown. Initialize gives it sound 302.
        /// </summary>
        MdTapTbl[] m_aWebBackTap = 
        {
            new MdTapTbl (1002      , 0, 12      , 0, ETapNew.Diamond, ETapNewState.Negative,                 "閉じる", null, 18, 0, -1),
        };

        //==================================
        // コンストラクタ
        public CBannerCtrl()
        {
            Initialize();
        }

        /// <summary>
        /// While false, taps and drags on the strip are ignored, but it still runs and
        /// auto-scrolls.
        /// </summary>
        public void SetBannerActive(bool bActive)
        {
            m_bBannerActive = bActive;
        }
   
        //変数ここまで
        //参照クラス
        private static gameSystem g => Renvitor.Wk.game_system;   //!< gameSystemクラス
        //参照クラスここまで
        //==================================
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Brings back the start state without releasing anything. Exit is the path that frees
            // textures and the list.
            m_eStep = EZ_BANNER_SEQ.STEP_INIT;
            m_aWebImg = null;
            m_OriginBannerList = null;
            m_abNew = null;
            _slideList = null;
            _nextWait = 0;
            m_iSelected = -1;
            m_iDrawCount = 0;
            m_bBannerActive = true;
            m_bReverse = false;
            m_iListType = -1;
            // Starts off to the right, at 886 + 1136 = 2022, so the strip slides in once it is
            // running.
            m_vCurPos = m_vDstPos;
            m_vCurPos.x += 1136f;
            m_aWebBackTap[0].SetSe(302);
        }
        //==================================
        /// <summary>
        /// 終了
        /// </summary>
        public void Exit()
        {
            // Moves to STEP_TERM first so Exec stops running the list. It then exits every web
            // image, which frees their textures, and drops the lists.
            m_eStep = EZ_BANNER_SEQ.STEP_TERM;
            if (m_aWebImg != null)
            {
                for (int i = 0; i < m_aWebImg.Count; ++i)
                {
                    if (m_aWebImg[i] != null)
                    {
                        m_aWebImg[i].Exit();
                    }
                }

                m_aWebImg.Clear();
                m_aWebImg = null;
            }
            if (m_OriginBannerList != null)
            {
                m_OriginBannerList.Clear();
                m_OriginBannerList = null;
            }
            m_abNew = null;
            if (_slideList != null)
            {
                _slideList.Exit();
                _slideList = null;
            }
        }

        //==================================
        /// <summary>
        /// 開始
        /// </summary>
        /// <param name="iType">バナーのタイプ（get_banner_code参照）</param>
        public void Start(int iType = 1)
        {
            // Requests the banner code for the type and restarts the step machine. STEP_INIT then
            // polls for the result.
            GSYS.get_banner_code(iType);
            m_iListType = iType;
            m_eStep = EZ_BANNER_SEQ.STEP_INIT;
        }

        //==================================
        /// <summary>
        /// 実行
        /// </summary>
        public void Exec()
        {
            switch (m_eStep)
            {
                case EZ_BANNER_SEQ.STEP_INIT:

                    // With no list type, the current menu chooses one. In a supported menu, Start
                    // is called with that type. Otherwise the controller stops in STEP_TERM.
                    if(m_iListType == -1)   // バナー一覧を開いている途中で画面遷移するとはずされないままなので、スタート時にチェック
                    {
                        if(CheckCurMenu())
                        {
                            Start(m_iListType);
                        }
                        else
                        {
                            m_eStep = EZ_BANNER_SEQ.STEP_TERM;
                        }
                    }
                    else
                    {
                        // A positive result means the table is ready and a negative one means
                        // failure. Zero leaves the step unchanged, so the check repeats on the
                        // next Exec.
                        int ret = GSYS.banner_list_get_chk();
                        if (ret > 0)
                        {
                            // A result with no table is handled like a failed fetch.
                            if (GSYS.banner_tbl == null)
                            {
                                m_eStep = EZ_BANNER_SEQ.STEP_ERROR;
                                break;
                            }

                            m_aWebImg = new List<CWebImage>();
                            m_OriginBannerList = new List<GSYS.BANNER>();

                            // Keeps non-null banners whose show_flg is positive. Type 1 banners
                            // are also dropped when IsOpen returns false for their world, stage
                            // and quest.
                            foreach (var banner in GSYS.banner_tbl)
                            {
                                if (banner != null)
                                {
                                    int shwFlg = banner.show_flg;
                                    if (shwFlg > 0 && banner.type == 1) // クエストバナーの場合は閉鎖イベントチェック
                                    {
                                        if (!IsOpen(banner.world_id, banner.stage_id, banner.quest_id))
                                        {
                                            shwFlg = 0;
                                        }
                                    }
                                    if (shwFlg > 0)
                                    {
                                        m_OriginBannerList.Add(banner);
                                    }
                                }
                            }

                            // With nothing to show, the controller stops without creating any
                            // images or a list.
                            if(m_OriginBannerList.Count == 0)
                            {
                                m_eStep = EZ_BANNER_SEQ.STEP_TERM;
                                break;
                            }
                            // Must happen before the images are created, so image i, new flag i
                            // and list item i all match banner i.
                            m_OriginBannerList.Sort(CmpByBannerPriority);

                            for (int i = 0; i < m_OriginBannerList.Count; ++i)
                            {
                                // Backslashes are removed from the URL, and each download starts
                                // at once.
                                m_aWebImg.Add(new CWebImage(m_OriginBannerList[i].banner_url.Replace("\\", string.Empty), true));
                            }
                            // The flags are sized from the images, which equal the filtered banner
                            // count.
                            m_abNew = new bool[m_aWebImg.Count];
                            CheckBannerNewOld();

                            // The list starts at the off-screen position. Exec moves it each call
                            // from then on.
                            int iPosX = Mathf.RoundToInt(m_vCurPos.x);
                            int iPosY = Mathf.RoundToInt(m_vCurPos.y);
                            // One list item per image, each mc_iPictSizeX by mc_iPictSizeY.
                            _slideList = new CBannerList();
                            _slideList.Init(iPosX, iPosY, mc_iPictSizeX, mc_iPictSizeY,
                                80, m_aWebImg.Count, KEY_DIR_13, _drawEventBannerList);
                            _slideList.SetClipArea(KEY_DIR_4, KEY_DIR_4);
                            _slideList.SetCircle(false, false,
                                mc_iCircleY, mc_iCircleW, mc_iCircleH, mc_iCirclePad, mc_iCirclePtnOn, mc_iCirclePtnOff);

                            m_eStep = EZ_BANNER_SEQ.STEP_READY;
                        }
                        else if (ret < 0)
                        {
                            m_eStep = EZ_BANNER_SEQ.STEP_ERROR;
                        }
                        break;
                    }
                    break;
                case EZ_BANNER_SEQ.STEP_READY:
                    // Waits for every download to finish. A single unfinished request keeps the
                    // step in READY.
                    bool bAllReady = true;
                    for (int i = 0; i < m_aWebImg.Count; ++i)
                    {
                        if (!m_aWebImg[i].IsReady())
                        {
                            bAllReady = false;
                            break;
                        }
                    }

                    if (bAllReady)
                    {
                        for (int i = 0; i < m_aWebImg.Count; ++i)
                        {
                            // Registers all images at once under consecutive numbers from 182, so
                            // banner i uses 182 + i.
                            m_aWebImg[i].SetWebImage(182 + i, true);
                        }

                        m_eStep = EZ_BANNER_SEQ.STEP_IDLE;
                    }
                    // The list already runs during READY, so images that have no texture yet draw
                    // as the loading placeholder.
                    EventBannerRun();
                    break;
                case EZ_BANNER_SEQ.STEP_IDLE:
                    EventBannerRun();
                    break;
                case EZ_BANNER_SEQ.STEP_TERM:
                    break;

                // WebView表示中
                case EZ_BANNER_SEQ.STEP_WEBVIEW:
                    // Stays in the web view until the close tap. It then closes the view and
                    // returns to IDLE.
                    if (BannerViewRun())
                    {
                        BannerViewEnd();

                        // ひとつ前に戻る
                        m_eStep = EZ_BANNER_SEQ.STEP_IDLE;
                    }
                    break;

                // バナーのデータ取得に失敗した場合はもう一度データ取得を挑戦する。
                case EZ_BANNER_SEQ.STEP_ERROR:
                    // Retries only in a supported menu with a non-null table. Start calls
                    // get_banner_code again.
                    if(CheckCurMenu() && GSYS.banner_tbl != null)
                    {
                        Start(m_iListType);
                    }
                    else
                    {
                        m_eStep = EZ_BANNER_SEQ.STEP_TERM;
                    }
                    break;
            }

            // Reapplied each call so the slide-in movement reaches the list.
            if(_slideList != null)
            {
                _slideList.SetPos(m_vCurPos.x, m_vCurPos.y);
                _slideList.SetClipArea(KEY_DIR_4, KEY_DIR_4);
                _slideList.SetDragArea(KEY_DIR_4, KEY_DIR_4);
            }

            // Only from STEP_IDLE on does the strip ease toward its resting position. This
            // includes TERM, WEBVIEW and ERROR.
            if((int)m_eStep > (int)EZ_BANNER_SEQ.STEP_READY)
            {
                if ((m_vCurPos - m_vDstPos).magnitude < 3)
                {
                    m_vCurPos = m_vDstPos;
                }
                else
                {
                    // Each call covers 20% of the remaining gap, leaving 80% of it. The 1136 start
                    // becomes 908.8, then 727.04, and snaps exactly once it is under 3.
                    m_vCurPos = Vector2.Lerp(m_vCurPos, m_vDstPos, 0.2f);
                }
            }

            // Counts every Exec call.
            m_iDrawCount++;
        }

        //==================================
        /// <summary>
        /// ビジー中か
        /// </summary>
        /// <returns></returns>
        public bool IsBusy()
        {
            // True only in STEP_WEBVIEW or STEP_ERROR.
            return (int)m_eStep > (int)EZ_BANNER_SEQ.STEP_TERM;
        }

        bool CheckCurMenu()
        {
            // Menu type 0 gives list type 1 and type 1 gives list type 2. Any other type sets -1
            // and returns false.
            switch(g._MW.type)
            {
                case 0: // MWK_TOP:	// 専用
                    m_iListType = 1;
                    return true;

                case 1: // MWK_SUB:	// タウン
                    m_iListType = 2;
                    return true;

                default:    // 専用・タウン以外ではバナー一覧取得しない
                    m_iListType = -1;
                    return false;
            }
        }

        //==================================
        /// <summary>
        /// バナー表示比較
        /// </summary>
        int CmpByBannerPriority(GSYS.BANNER a, GSYS.BANNER b)
        {
            // Sorts by ascending pri, then ascending id. Pri 1 with id 9 comes before pri 2 with
            // id 3, and within pri 1, id 4 comes before id 9.
            int iPriDiff = a.pri - b.pri;
            if (iPriDiff != 0)
            {
                return iPriDiff;
            }

            return a.id - b.id;
        }

        //==================================
        /// <summary>
        /// バナーのNew判定
        /// </summary>
        void CheckBannerNewOld()
        {
            // Compared against the banner times below; the banner times are read from the table
            // without conversion.
            DateTime tNow = System.DateTime.Now;

            for (int i = 0; i < m_abNew.Length; ++i)
            {
                GSYS.BANNER bInfo = m_OriginBannerList[i];
                // Banners whose term has Days under 14 are new for up to 3 whole days after start,
                // and longer banners for up to 7. For example, a 10-day banner started 2 days ago
                // is new, and a 30-day banner started 8 days ago is not. Days truncates, so 3 days
                // 20 hours still counts as 3, and a start in the future gives Days of zero or
                // less, which counts as new.
                TimeSpan tBannerTerm = (bInfo.end_time - bInfo.start_time);
                TimeSpan tDiff = (tNow - bInfo.start_time);

                // バナー閲覧期限
                // 期間が2週間以下なら
                if (tBannerTerm.Days < 14)
                {
                    // 新着として表示される期間が3日以内なら
                    m_abNew[i] = (tDiff.Days <= 3);
                }
                else
                {
                    // 新着として表示される期間が7日以内なら
                    m_abNew[i] = (tDiff.Days <= 7);
                }
            }
        }

        //==================================
        /// <summary>
        /// バナーイベント処理
        /// </summary>
        /// <returns></returns>
        bool EventBannerRun()
        {
            // Activity in the list restarts the auto-scroll wait whether or not it ends in a tap.
            if (_slideList.Run())
            {
                EventBannerReset();
                if (_slideList.IsTrg
                    && m_bBannerActive)
                {
                    // ItemNo indexes the sorted banner list, which is what keeps the images and
                    // banners aligned.
                    m_iSelected = _slideList.ItemNo;

                    // Type 1 banners jump to their quest. Other types open jmp_url in the web
                    // view, and an empty URL does nothing besides the sound.
                    if(m_OriginBannerList[m_iSelected].type == 1)
                    {
                        g._mdMenuJump(m_OriginBannerList[m_iSelected].world_id,
                                        m_OriginBannerList[m_iSelected].stage_id,
                                        m_OriginBannerList[m_iSelected].quest_id);
                    }
                    else
                    {
                        // The jump URL gets the same backslash removal as the image URL.
                        string url = m_OriginBannerList[m_iSelected].jmp_url.Replace("\\", string.Empty);
                        if (url != string.Empty)
                        {
                            CWebView.Open(url, 0, 71, 0, 0, CWebView.EZ_WEB_INIT.MODE_NORMAL);
                            m_eStep = EZ_BANNER_SEQ.STEP_WEBVIEW;
                        }
                    }

                    // Sound 301 plays for any accepted tap, and returning early skips auto-scroll
                    // for this call.
                    Velroren.SndDrv.se_req_num(301);
                    return true;
                }
            }
            else if (_slideList.IsDrag
                && m_bBannerActive)
            {
                // A drag while active also restarts the wait, so the strip does not move under the
                // user.
                EventBannerReset();
            }

            // Auto-scroll runs only while the list reports IsScroll.
            if (_slideList.IsScroll)
            {
                _nextWait++;
                // The threshold is 5000 / (1000 / FPS), which is 5 × FPS calls. At 60 FPS that is
                // 300, so the list advances on the 301st call, about five seconds if Exec runs
                // once per frame.
                if ((5000f / (1000f / Renvitor.Def.FPS)) < _nextWait)
                {
                    _nextWait = 0;

                    // Ping-pongs through the items. When NextItem returns false, the direction
                    // flips and PrevItem runs instead, and the same happens in reverse.
                    if (!m_bReverse)
                    {
                        if (!_slideList.NextItem())
                        {
                            m_bReverse = !m_bReverse;
                            _slideList.PrevItem();
                        }
                    }
                    else
                    {
                        if (!_slideList.PrevItem())
                        {
                            m_bReverse = !m_bReverse;
                            _slideList.NextItem();
                        }
                    }
                }
            }

            return false;
        }

        //==================================
        /// <summary>
        /// バナーイベントリセット処理
        /// </summary>
        /// <returns></returns>
        public void EventBannerReset()
        {
            // Called on list activity and by outside code to postpone the next automatic advance.
            _nextWait = 0;
        }


        //==================================
        /// <summary>
        /// Webビュー終了
        /// </summary>
        void BannerViewEnd()
        {
            // Called from Exec after the close tap, which then returns the step to IDLE.
            CWebView.Close();
        }
        //==================================
        /// <summary>
        /// Webビュー実行
        /// </summary>
        /// <returns>戻るボタンで戻ったらtrue</returns>
        bool BannerViewRun()
        {
            // 閉じるボタン
            if (g.mdTapCtrl(ref m_aWebBackTap) >= 0)
            {
                // A non-negative result from mdTapCtrl means the single close tap fired.
                Velroren.SndDrv.se_req_num(302);
                return true;
            }
            return false;
        }
    }
}
