/*
 * Drives four magic-girl screens inside the menu: a girl list with multi-select sending off
 * (List), unique-magic strengthening (Awake), a sphere board (Sphere) and magic equipping (Equip),
 * plus helpers that turn list selections into compose materials and medal counts. Each screen has
 * a Begin that sets Phase, _step and _drawMode and installs a g.GoHomeSub delegate that closes any
 * open girl detail and calls the matching End. Each End sets Phase back to 1. Run advances a
 * per-frame state machine keyed on _step, and Draw renders according to that same _step, so the
 * two must stay in step.
 */
using UnityEngine;

partial class gameSystem
{
  private partial class CMenuMagicGirl : CMenuBase
  {
    /// <summary>
    /// Sums compose medals for the chosen materials by rarity; returns 0 when no material is set or
    /// the compose tutorial is not yet cleared, and a rarity with no case adds nothing.
    /// </summary>
    private int _composeMedal()
    {
      int nMedal = 0;
        
      // Each entry is a 1-based index into the user's girl list, with 0 meaning an empty slot, as
      // written by _composeSelectMaterial.
      foreach ( int i in this._composeMaterial)
      {
        if (0 < i && CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_GIRL_COMPOSE) ) {
          // Converts back to the 0-based list index; for example, entry 3 reads the girl at index
          // 2.
          int idx = i - 1;
          int mg_id = g._workUser.MagicGirlId(idx);
          if (PARAM_MAGICGIRL.IsAccess(mg_id))
          {
            switch(PARAM_MAGICGIRL[mg_id].rare)
            {
              case RareType.N : nMedal += CGameSetting.MagicGirlComposeMedalN; break;
              case RareType.NN: nMedal += CGameSetting.MagicGirlComposeMedalNN; break;
              case RareType.R : nMedal += CGameSetting.MagicGirlComposeMedalR; break;
              case RareType.SR : nMedal += CGameSetting.MagicGirlComposeMedalSR; break;
              case RareType.SSR : nMedal += CGameSetting.MagicGirlComposeMedalSSR; break;
              // UR girls are priced with the SSSR medal setting.
              case RareType.UR : nMedal += CGameSetting.MagicGirlComposeMedalSSSR; break;
            }
          }
        }
      }
      return nMedal;
    }

    // 素材の選択状態にする
    private void _composeSelectMaterial(int[] aMaterial)
    {
      // Clears every slot first so that materials deselected since the last call do not linger.
      for (int i = 0; i < aMaterial.Length; i++)
      {
        aMaterial[i] = 0;
      }
      // SelectNum[i] holds the 1-based order in which list slot i was picked, 0 if unpicked; for
      // example, slot 4 picked second gives SelectNum[4] = 2, so aMaterial[1] = 5.
      for (int i = 0; i < this._magicGirlList.SelectMax; i++)
      {
        // Order numbers larger than the material array are dropped rather than written out of
        // range.
        if (0 < this._magicGirlList.SelectNum[i] && (this._magicGirlList.SelectNum[i] - 1) < aMaterial.Length)
        {
          aMaterial[(this._magicGirlList.SelectNum[i] - 1)] = i+1;
        }
      }
    }

    #region -メイン <<魔法少女一覧>>
    /// <summary>
    /// Opens the plain list at Phase 4, starting in browse step 0 with single selection; the sell
    /// mode in ListRun raises the selection limit later.
    /// </summary>
    private void ListBegin()
    {
      this.MagicGirlBegin(96, 128, 1, CMenuMagicGirl.DetailMode.Both, true, CMagicGirlList.EZ_LIST_MODE.Normal, true, KEY_DIR_20, 0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
      // Shows both the pick-order number and a check mark so that multi-selection in sell mode
      // stays readable.
      this._magicGirlList.SetSelectMarkType(CMagicGirlList.SELECT_MARK_TYPE.Number | CMagicGirlList.SELECT_MARK_TYPE.CheckMark);
      this.Phase = 4;
      this._step = 0;
      this._drawMode = 3;
      // Lets a go-home action close an open detail window before the list is torn down.
      g.GoHomeSub = delegate
         {
           if (this._girlDetail != null)
           {
             this._girlDetail.Close();
             this._girlDetail.Release();
           }
           this.ListEnd();
         };
      g._backGround.ChangeNormal(CBackGround.BG_GIRL);
    }

    /// <summary>
    /// Releases the list, returns to Phase 1 and restores the default background.
    /// </summary>
    private void ListEnd()
    {
      this.MagicGirlEnd(true);
      this.Phase = 1;
      g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
    }

    /// <summary>
    /// Per-frame list logic. Step 0 browses, 6 waits on a forced-tutorial prompt, 1 picks girls to
    /// sell, 2 confirms, 3 and 4 wait on the server, and 5 shows the result notice. Returns true
    /// only on tap result 19 from steps 0 or 1.
    /// </summary>
    private bool ListRun()
    {
      switch (this._step)
      {
        case 0:
          g.mdShowBtmText(Msg.MSG.BTM_GIRL_LIST_TOP);

          //チュートリアル強制
          if(m_eForceTuto == 1)
          {
            // A pending forced tutorial (set to 1 by SetListTuto, or 2) preempts the list: it
            // hides the bottom text and asks the player to move to the tutorial screen.
            g.mdHideBtmText(false);
            if (GSYS.error_window == null)
            {
              GSYS.error_window = new CErrorWindow();
            }
            GSYS.error_window.OpenAsk("この『魔法少女一覧』画面を操作する前に\n『固有魔法強化』チュートリアルを確認してください\n『固有魔法強化』画面に移動します", "確認", "", KEY_DIR_10, KEY_DIR_8, KEY_DIR_12);
            // Step 6 waits for the dialog to close before switching screens.
            _step = 6;
            break;
          }
          else if (m_eForceTuto == 2)
          {
            g.mdHideBtmText(false);
            if (GSYS.error_window == null)
            {
              GSYS.error_window = new CErrorWindow();
            }
            GSYS.error_window.OpenAsk("この『魔法少女一覧』画面を操作する前に\n『魔法少女育成』チュートリアルを確認してください\n『魔法少女育成』画面に移動します", "確認", "", KEY_DIR_10, KEY_DIR_8, KEY_DIR_12);
            _step = 6;
            break;
          }

          // When the list itself consumes the frame, the buttons below are not checked.
          if (this.MagicGirlRun(3))
          {
            this.Result = this.MagicGirlResult();
            if (this.Result >= 0)
            {

            }
          }
          else
          {
            switch (g.mdTapCtrl(ref this._list_tap))
            {
              // Enters sell mode: locked and some other girls are disabled, long tap opens
              // details, and up to MagicGirlSelectMax girls can be picked.
              case 10:
                this.MagicGirlDisableLock(true);
                this.MagicGirlDisableReader();
                this.MagicGirlSetDetailMode(CMenuMagicGirl.DetailMode.LontTap);
                this._magicGirlList.SetSelectMax(CGameSetting.MagicGirlSelectMax);
                this._step = 1;
                break;
              case 11:
                // Toggles the detail mode between Lock and Both.
                if (this._detailMode == CMenuMagicGirl.DetailMode.Lock)
                {
                  this.MagicGirlSetDetailMode(CMenuMagicGirl.DetailMode.Both);
                }
                else
                {
                  this.MagicGirlSetDetailMode(CMenuMagicGirl.DetailMode.Lock);
                }
                break;
              case 19:
                return true;
            }
          }
          break;
        //チュートリアル強制
        case 6:
          if (!GSYS.error_window.IsActive())
          {
            // Ends the list before beginning the next screen, so the two screens are never set up
            // at once.
            ListEnd();
            switch(m_eForceTuto)
            {
              case 1:
                // If Init fails, the flag stays set and the sort is kept, but the compose screen
                // still opens.
                if (CMenuTutorial.Init(GameClearFlg.TUTO_MENU_GIRL_COMPOSE))
                {
                  CMenuTutorial.Start(0);
                  //強制フラグを降ろす
                  m_eForceTuto = 0;
                  //ソート解除
                  CSortCtrl.ResetGirlSort();
                }
                // Compose and sphere screens are begun directly, so the Phase changes without
                // returning to Phase 1.
                ComposeBegin();
                break;
              case 2:
                if(CMenuTutorial.Init(GameClearFlg.TUTO_MENU_GROW) )
                {
                  CMenuTutorial.Start(0);
                  //強制フラグを降ろす
                  m_eForceTuto = 0;
                  //ソート解除
                  CSortCtrl.ResetGirlSort();
                }
                SphereBegin();
                break;
            }
          }
          break;

        case 1:
          g.mdShowBtmText(Msg.MSG.BTM_GIRL_LIST);
          if (this.MagicGirlRun(3))
          {
            this.Result = this.MagicGirlResult();
            if (this.Result >= 0)
            {

            }
          }
          else
          {
            switch (g.mdTapCtrl(ref this._sale_tap))
            {
              // Confirming with nothing selected is ignored; m_iWinCount is reset so the dialog
              // animates from its start in ListDraw.
              case 10:
                if (this._magicGirlList.IsSelect)
                {
                  m_iWinCount = 0;
                  this._step = 2;
                }
                break;
              case 11:
                // Cancelling sell mode undoes the disables and returns to single selection and
                // browse step 0.
                this._magicGirlList.ClearDisable();
                this.MagicGirlSetDetailMode(CMenuMagicGirl.DetailMode.Both);
                this._magicGirlList.SetSelectMax(1);
                this._step = 0;
                break;
              case 19:
                return true;
            }
          }
          break;

        // 送還確認
        case 2:
          g.mdHideBtmText(false);
          switch (g.mdTapCtrl(ref this._ok_ng_tap))
          {
            case 10:
              this._step = 1;
              break;
            // Confirmed: sells the picked girls, rebuilds the list, saves, then sends the earned
            // experience.
            case 11:
              {
                int nExp = 0;
                int iNum = 0;
                // Walks from the last slot down so that MagicGirlRemoveAt does not shift the
                // indexes of slots still to be visited.
                for (int i = this._magicGirlList.SelectMax - 1; 0 <= i; i--)
                {
                  if (0 < this._magicGirlList.SelectNum[i])
                  {
                    // Experience is read before removal because the index no longer refers to that
                    // girl afterwards.
                    nExp += g._workUser.MagicGirlSaleExp(i);
                    g._workUser.MagicGirlRemoveAt(i);
                    iNum++;
                    // Stops once SelectCnt girls are removed, skipping the rest of the scan.
                    if (this._magicGirlList.SelectCnt <= iNum)
                    {
                      break;
                    }
                  }
                }
                // The removed entries invalidate the list, so it is rebuilt with the same
                // selection limit and the disables are reapplied.
                this.MagicGirlRemake(CGameSetting.MagicGirlSelectMax);
                this.MagicGirlDisableLock(true);
                this.MagicGirlDisableReader();
                // Saves the reduced roster before requesting the experience add.
                CServerBridge.Save(false);
                CServerBridge.ExpAdd(nExp);
                this._step = 3;
                break;
              }
          }
          break;

        // サーバ設定待ち
        case 3:
          // Step 3 advances once ExpAddWait reports completion; step 4 then waits for the
          // connection to end.
          if (CServerBridge.ExpAddWait())
          {
            this._step = 4;
          }
          break;
        case 4:
          if (CServerBridge.IsEndConnecting)
          {
            // Shows the sale message as a notice with a 2000f duration, plays sound 306, and step
            // 5 waits for it.
            NoticeDisp(() =>
            {
              g.mdStringSize(KEY_DIR_28);
              g.mdStringColor(-1);
              g.mdStringDraw(Msg.MSG.GIRL_SALE_MESSAGE, 568, 320, 1);

            }, KEY_DIR_9, 2000f);
            SoundEffect(306);
            this._step = 5;
          }
          break;
        case 5:
          // Once the notice finishes, the screen stays in sell mode at step 1 for further sales.
          if (!NoticeRun())
          {
            this._step = 1;
          }
          break;
      }

      return false;
    }

    /// <summary>
    /// Draws the list screen for ListRun's current step and then always draws the shared notice
    /// layer.
    /// </summary>
    private void ListDraw()
    {
      bool bEnable = true;

      switch (this._step)
      {
        case 0:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_GIRL_LIST);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._list_tap, bEnable);
          break;
        case 6:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_GIRL_LIST);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          // During the tutorial prompt, the list buttons are drawn disabled.
          g.mdTapDraw(ref this._list_tap, false);
          break;
        case 1:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_GIRL_LIST);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          // The confirm button shows as active only while at least one girl is picked.
          this._sale_tap[0].SetPtnNo(ETapNew.Circle, this._magicGirlList.IsSelect ? ETapNewState.Positive : ETapNewState.Disable);
          g.mdTapDraw(ref this._sale_tap, bEnable);
          break;
        case 2:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_GIRL_LIST);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._sale_tap, false);
          // The dim overlay is skipped while a notice is showing.
          if (!this.IsNotice)
          {
            g.mdFadeDraw(127);
          }
          // Steps 3 to 5 jump into this case but skip the dialog, keeping only the dimmed list.
          if (this._step == 2)
          {
            int iDlgX = CLayoutSetting.DialogX;
            int iDlgY = CLayoutSetting.DialogY;
            DialogDraw(ref this._ok_ng_tap, bEnable, ref this.m_iWinCount);

            // Shows the total experience the current selection will yield above the confirm text.
            int iExp = MagicGirlSelectSaleExp();
            g.mdStringSize(KEY_DIR_12);
            int iX = iDlgX + 100;
            int iY = iDlgY + 24;
            MdWinDrawParts drawParts = new MdWinDrawParts(EWinType.WinJ, int.MinValue);
            g.mdWindowDraw(iX, iY, 400, 24, ref drawParts, -1, 100);
            g.mdSpriteDrawColor(202, iX + KEY_DIR_SHARP, iY + 10, -1, 100, 80, 80);
            g.mdNumSize(KEY_DIR_20);
            g.mdNumDraw(iExp, iX + 400 - KEY_DIR_SHARP, iY + KEY_DIR_4, 9, 1, -1);

            g.mdStringColor((int)ColType.BROWN);
            g.mdStringDraw(Msg.MSG.GIRL_SALE_LAST_CHECK, iDlgX + 300, iDlgY + 160, 1);

            // レア度の高い魔法少女が含まれている
            bool bRare = false;
            int iNum = 0;
            // Scans picked slots in ascending order, stopping at the first rare girl or after
            // SelectCnt picks, to decide whether to add the rare warning line.
            for (int i = 0; i < this._magicGirlList.SelectMax; i++)
            {
              if (0 < this._magicGirlList.SelectNum[i])
              {
                int iId = g._workUser.MagicGirlId(i);
                if (PARAM_MAGICGIRL[iId].IsRare())
                {
                  bRare = true;
                  break;
                }

                iNum++;
                if (this._magicGirlList.SelectCnt <= iNum)
                {
                  break;
                }
              }
            }
            if (bRare)
            {
              g.mdStringColor((int)ColType.PINK);
              g.mdStringDraw(Msg.MSG.GIRL_SALE_ALERT_RARE, iDlgX + 300, iDlgY + 160 + KEY_DIR_SHARP, 1);
              iDlgY += KEY_DIR_16;
            }
          }
          break;
        case 3:
        case 4:
        case 5:
          // Server wait and notice steps reuse the confirm-screen layout with buttons disabled.
          bEnable = false;
          goto case 2;
      }
      // 共通お知らせ画面
      this.NoticeDraw();
    }

    /// <summary>
    /// Arms forced tutorial 1 when the compose tutorial is not cleared; ListRun checks this on its
    /// browse step.
    /// </summary>
    private void SetListTuto()
    {
      if( !CMenuTutorial.IsClear(GameClearFlg.TUTO_MENU_GIRL_COMPOSE))
      {
        m_eForceTuto = 1;
      }
    }
    #endregion

    #region -分岐 <<固有魔法強化>>
    /// <summary>
    /// Opens the strengthening screen at Phase 5, step 0, loads the episode player, requests the
    /// item list that step 0 waits for, and raises the bottom text's draw depth.
    /// </summary>
    private void AwakeBegin()
    {
      this.MagicGirlBegin(96, 128, 1, CMenuMagicGirl.DetailMode.LontTap, true, CMagicGirlList.EZ_LIST_MODE.Awake, true, KEY_DIR_20, 0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
      this.Phase = 5;
      this._step = 0;
      this._drawMode = 3;
      CAdvPlay.Init();
      g._backGround.ChangeNormal(CBackGround.BG_GIRL);

      g.GoHomeSub = delegate
        {
          if (this._girlDetail != null)
          {
            this._girlDetail.Close();
            this._girlDetail.Release();
          }
          this.AwakeEnd();
        };

      // アイテム一覧リクエスト
      GSYS.CGIReqItemList();

      // テキストを最優先最前面にする
      CZBottomText.SetBtmDepthHigh();
    }
    /// <summary>
    /// Undoes AwakeBegin: default background, episode player exit, item list release, Phase 1 and
    /// default text depth.
    /// </summary>
    private void AwakeEnd()
    {
      g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
      CAdvPlay.Exit();
      this._itemList.Release();
      this.Phase = 1;
      
      // テキストを元に戻す
      CZBottomText.SetBtmDepthDef();
    }
    /// <summary>
    /// Per-frame strengthening logic. The CZGirlAwake panel is serviced before the step machine
    /// and, while active, blocks it except for the back button. Returns true only on tap 19 at step
    /// 1.
    /// </summary>
    private bool AwakeRun()
    {
      // 固有魔法レベル
      if( CZGirlAwake.Instance.Exec() )
      {
        // A true Exec result rebuilds the list so that changed levels show.
        AwakeListRemake();
      }

      // Closing the panel returns to list step 1.
      if( CZGirlAwake.Instance.IsActive() )
      {
        switch( g.mdTapCtrl(ref this._back_tap) )
        {
          case KEY_DIR_7:
            CZGirlAwake.Instance.CloseAwake();
            _step = 1;
            break;
        }
        return false;
      }

      switch (this._step)
      {
        case 0:
          // アイテムリストを待つ
          {
            // Item list result: positive builds the item list, negative ends the screen, and 0
            // keeps waiting on later frames.
            int iRes = GSYS.CGIWaitItemList();
            if (0 < iRes)
            {
              // アイテムリストを作成
              this._itemList.Make(CLayoutSetting.ItemList.ListX, CLayoutSetting.ItemList.ListY, KEY_DIR_20, CItemList.EZ_LIST_MODE.All);
              this._step = 1;
            }
            else if (iRes < 0)
            {
              this.AwakeEnd(); // エラー
            }
          }
          break;
        case 1:
          this._awake_tap[1].y = CLayoutSetting.BtnBackY;
          g.mdShowBtmText(Msg.MSG.BTM_GIRL_AWAKE_LIST);
          if (this.MagicGirlRun(3))
          {
            this.Result = this.MagicGirlResult();
            if (this.Result >= 0)
            {
              // The tapped row is mapped through the strengthening list to the user's girl index,
              // which the panel and later steps use.
              this._girlIdx = this._magicGirlList.GetAwakeListIndex(this.Result);
              int Status = 0;
              // 固有魔法の情報を取得
              CZGirlAwake.Instance.MakeAwake(this._girlIdx);
              // Step 3 does nothing here; the panel code above drives it until it closes.
              this._step = 3;
            }
          }
          else
          {
            switch (g.mdTapCtrl(ref this._awake_tap))
            {
              // Opens the item list at step 2; its back button returns to step 1.
              case 10:
                this._step = 2;
                break;
              case 19:
                // not_flip_cnt is set to 1 just before returning true, as the sphere and equip
                // screens also do.
                g.gameLibWork.not_flip_cnt = 1;
                return true;
            }
          }
          break;
        case 2:
          g.mdShowBtmText(Msg.MSG.BTM_GIRL_AWAKE_ITEM);
          if (this._itemList.Run())
          {
          }
          else
          {
            switch (g.mdTapCtrl(ref this._back_tap))
            {
              case KEY_DIR_7:
                this._step = 1;
                break;
            }
          }
          break;
        case 3:
          break;
        case 4:
          g.mdHideBtmText(false);
          switch (g.mdTapCtrl(ref this._ok_ng_tap))
          {
            case 10:
              this._step = 1;
              break;
            case 11:
              // Awakens the girl and saves before playing the awakening effect.
              g._workUser.MagicGirlAwake(this._girlIdx);
              CServerBridge.Save(false);
              CMenuDirect.Init("MG_KAKUSEI");
              CMenuDirect.Start(this._girlIdx, true);
              this._step = 5;
              break;
          }
          break;
        case 5:
          // After the effect finishes, step 9 follows directly, bypassing the episode prompt at
          // step 6.
          if (!CMenuDirect.Run())
          {
            CMenuDirect.Exit();
            this._step = 9;
          }
          break;
        // Episode prompt: 10 skips to the result effect, 11 plays the episode.
        case 6:
          switch (g.mdTapCtrl(ref this._ok_ng_tap))
          {
            case 10:
              this._step = 9;
              break;
            case 11:
              this._step = 7;
              break;
          }
          break;
        case 7:
          {
            int mg_id = g._workUser.MagicGirlId(this._girlIdx);
            // The script name is c, the girl's id, a hyphen, and the girl's GetEpisodeEx value.
            string filename = string.Format("c{0}-{1}", mg_id,
              PARAM_MAGICGIRL[ mg_id ].GetEpisodeEx() );
            CAdvPlay.Start(filename);
            this._step = 8;
          }
          break;
        case 8:
          // Runs the episode each frame until it stops, then shows the result effect.
          if (CAdvPlay.IsRun)
          {
            CAdvPlay.Run();
          }
          else
          {
            this._step = 9;
          }
          break;
        case 9:
          // 結果演出
          CMenuDirect.Init("MG_KAKUSEI_RESULT");
          CMenuDirect.Start(this._girlIdx, true);
          this._step = 10;
          break;
        // After the result effect, requests BGM 1, refreshes the disabled state for awakening and
        // returns to the list.
        case 10:
          if (!CMenuDirect.Run())
          {
            CMenuDirect.Exit();
            g.mdSoundBgmReq(1);
            this.MagicGirlDisableAwake();
            this._step = 1;
          }
          break;
      }

      return false;
    }

    /// <summary>
    /// Draws the strengthening screen for AwakeRun's current step; step 0 draws nothing.
    /// </summary>
    private void AwakeDraw()
    {
      switch (this._step)
      {
        case 1:
        case 5:
        case 9:
        case 10:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_AWAKE);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._awake_tap);
          break;
        case 2:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_AWAKE_ITEM);
          this._itemList.DrawFrame(CLayoutSetting.ItemList.WinBackX, CLayoutSetting.ItemList.WinBackY, CLayoutSetting.ItemList.WinBackW, CLayoutSetting.ItemList.WinBackH);
          this._itemList.Draw(0, 0);
          g.mdTapDraw(ref this._back_tap);
          break;
        // While the panel is open, only its contents and the back button are drawn.
        case 3:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_AWAKE);
          CZGirlAwake.Instance.Draw();
          // 戻るボタンだけ有り
          {
            g.mdTapDraw(ref this._back_tap);
          }
          break;
        case 4:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_AWAKE);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._awake_tap, false);
          g.mdFadeDraw(127);
          int iDlgX = CLayoutSetting.DialogX;
          int iDlgY = CLayoutSetting.DialogY;
          DialogDraw(ref this._ok_ng_tap, true, ref this.m_iWinCount);

          g.mdStringSize(KEY_DIR_12);
          g.mdStringColor((int)ColType.BROWN);
          g.mdStringDraw("魔法少女を覚醒させますか？", iDlgX + 300, iDlgY + 96, 1);
          break;
        case 6:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_AWAKE);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._awake_tap, false);
          g.mdFadeDraw(127);
          iDlgX = CLayoutSetting.DialogX;
          iDlgY = CLayoutSetting.DialogY;
          DialogDraw(ref this._ok_ng_tap, true, ref this.m_iWinCount);
          g.mdStringSize(KEY_DIR_12);
          g.mdStringColor((int)ColType.BROWN);
          g.mdStringDraw("魔法少女のエピソードを見ますか？", iDlgX + 300, iDlgY + 96, 1);
          break;
        case 7:
        case 8:
          // During the episode, the list is drawn only when the episode player is not drawing.
          if (!CAdvPlay.IsDraw)
          {
            g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_AWAKE);
            this.MagicGirlDraw(0, 0, 0, 0, true);
            g.mdTapDraw(ref this._awake_tap, false);
          }
          break;
      }
    }
    #endregion

    #region
    /// <summary>
    /// Opens the sphere screen at Phase 6 directly on list step 1, since step 0 only waits for a
    /// board to go away.
    /// </summary>
    private void SphereBegin()
    {
      this.MagicGirlBegin(96, 128, 1, CMenuMagicGirl.DetailMode.LontTap, true, CMagicGirlList.EZ_LIST_MODE.Normal, true, KEY_DIR_20,
        0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
      this.Phase = 6;
      this._step = 1;
      this._drawMode = 3;

      g.GoHomeSub = delegate
        {
          if( this._girlDetail != null )
          {
            this._girlDetail.Close();
            this._girlDetail.Release();
          }
          this.SphereEnd();
        };
      g._backGround.ChangeNormal(CBackGround.BG_GIRL);
    }

    /// <summary>
    /// Ends any live sphere board and re-enables the main camera before releasing the list; unlike
    /// the other Ends, it also clears g.GoHomeSub.
    /// </summary>
    private void SphereEnd()
    {
      if (this.m_SphereBoard != null)
      {
        this.m_SphereTask.EndSphereBoard();

        // 直前画面に戻る（メインカメラのレンダリングを復活）
        GameObject mainCamera = GameObject.Find("camera 1");
        if (mainCamera != null)
          mainCamera.GetComponent<Camera>().enabled = true;
        m_bBoardAlive = false;
        this.m_SphereBoard = null;
      }

      this.MagicGirlEnd(false);
      this.Phase = 1;
      g.GoHomeSub = null;
    }

    /// <summary>
    /// Per-frame sphere logic. Picking a valid girl builds the sphere board from a prefab, hides
    /// the main camera and parks at step 0 until m_SphereBoard is null again. Returns true only on
    /// the back tap.
    /// </summary>
    private bool SphereRun()
    {
      switch(this._step)
      {
        case 0:
          // Once the board is gone, background effects resume and the list takes input again.
          if (this.m_SphereBoard == null)
          {
            m_bBoardAlive = false;
            g._backGround.EffectResume();
            this._step = 1;
          }
          break;
        case 1:
          this._back_tap[0].y = CLayoutSetting.BtnBackY;
          g.mdShowBtmText(Msg.MSG.BTM_GIRL_LIST);
          if (this.MagicGirlRun(3))
          {
            this.Result = this.MagicGirlResult();
            if (this.Result >= 0)
            {
              // 有効な魔法少女のみ
              if (PARAM_MAGICGIRL.IsAccess(g._workUser.magicGirlList.Safe(this.Result, girl => girl.id)))
              {
                // Only girls whose id passes IsAccess open a board; the Safe lookup reads the id
                // at Result.
                g.gameLibWork.not_flip_cnt = 1;
                this._step = 0;

                // 直前画面に戻る（メインカメラのレンダリングを停止）
                GameObject mainCamera = GameObject.Find("camera 1");
                // Turns off the main camera's rendering while the board is shown; SphereEnd turns
                // it back on.
                if (mainCamera != null)
                  mainCamera.GetComponent<Camera>().enabled = false;

                // ルーレット演出ボードの生成
                m_SphereBoard = Object.Instantiate(Resources.Load("Prefabs/Pref_SphereBoard")) as GameObject;
                m_SphereBoard.name = "Root_SphereBoard";

                // ルーレット演出ボード制御用クラス
                m_SphereTask = m_SphereBoard.transform.FindChild("BackGround").GetComponent<CZTaskSphereBoard>();
                m_bBoardAlive = true;

                // 選択した少女情報セット
                if (!m_SphereTask.SetGirlParam(this.Result))
                  return false;

                // Reached only if SetGirlParam succeeds; otherwise the frame returns early with
                // the board created and step 0 set.
                g._backGround.EffectSuspend();
              }
            }
          }
          else
          {
            switch (g.mdTapCtrl(ref this._back_tap))
            {
              case KEY_DIR_7:
                g.gameLibWork.not_flip_cnt = 1;
                return true;
            }
          }
          break;
      }

      return false;
    }

    /// <summary>
    /// Only the list step draws here; while the board is up, at step 0, nothing is drawn by this
    /// method.
    /// </summary>
    private void SphereDraw()
    {
      switch (this._step)
      {
        case 1:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_GIRL_LIST);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._back_tap);
          break;
      }
    }
    #endregion
    #region -分岐 <<固有魔法装備>>
    /// <summary>
    /// Opens the equip screen at Phase 7, step 0.
    /// </summary>
    private void EquipBegin()
    {
      this.MagicGirlBegin(96, 128, 1, CMenuMagicGirl.DetailMode.LontTap, true, CMagicGirlList.EZ_LIST_MODE.Normal, true, KEY_DIR_20, 0, 0, 0, 0, 0, 0, 89, -1, KEY_DIR_3);
      this.Phase = 7;
      this._step = 0;
      this._drawMode = 3;
      g.GoHomeSub = delegate
         {
           if (this._girlDetail != null)
           {
             this._girlDetail.Close();
             this._girlDetail.Release();
           }
           this.EquipEnd();
         };
      g._backGround.ChangeNormal(CBackGround.BG_GIRL);
    }

    /// <summary>
    /// Restores the default girl image before releasing the list.
    /// </summary>
    private void EquipEnd()
    {
      g._magicGirlImage.ChangeDef();
      this.MagicGirlEnd(true);
      this.Phase = 1;
      g._backGround.ChangeNormal(CBackGround.BG_DEFAULT);
    }

    /// <summary>
    /// Per-frame equip logic. Step 0 picks a valid girl and opens its equip detail; step 1 runs the
    /// detail until it reports done. Returns true only on the back tap.
    /// </summary>
    private bool EquipRun()
    {
      switch (this._step)
      {
        case 0:
          this._back_tap[0].y = CLayoutSetting.BtnBackY;
          g.mdShowBtmText(Msg.MSG.BTM_GIRL_LIST);
          if (this.MagicGirlRun(3))
          {
            this.Result = this.MagicGirlResult();
            if (this.Result >= 0)
            {
              // 有効な魔法少女のみ
              if (PARAM_MAGICGIRL.IsAccess(g._workUser.magicGirlList.Safe(this.Result, girl => girl.id)))
              {
                this._girlIdx = this.Result;
                // Shows the chosen girl's image, with her image-trans flag, before opening the
                // equip detail.
                bool isImageTrans = g._workUser.IsMagicGirlImageTrans(this._girlIdx);
                g._magicGirlImage.Change(this.MagicGirlSelectId(this._girlIdx), isImageTrans, 252, 164);
                this._girlDetail.OpenEquip(this._girlIdx, KEY_DIR_10);
                this._step = 1;
              }
            }
          }
          else
          {
            switch (g.mdTapCtrl(ref this._back_tap))
            {
              case KEY_DIR_7:
                g.gameLibWork.not_flip_cnt = 1;
                return true;
            }
          }
          break;
        case 1:

          // When the detail finishes, it is closed and the list takes input again.
          if (this._girlDetail.Run())
          {
            this._girlDetail.Close();
            this._step = 0;
          }
          // Keeps _drawMode in line with the detail's phase: 2 while equipping, 3 while selecting
          // magic; other phases leave it unchanged.
          switch (this._girlDetail.EquipPhase)
          {
            case CMagicGirlDetail.EEquipPhase.Equip:
              this._drawMode = 2;
              break;

            case CMagicGirlDetail.EEquipPhase.SelectMagic:
              this._drawMode = 3;
              break;

          }
          break;
      }

      return false;
    }

    private void EquipDraw()
    {
      // The back button is enabled only when the equip detail is not in its detail view.
      bool isMagicList = (!this._girlDetail.IsEquipDetail) ? true : false;
      switch (this._step)
      {
        case 0:
          g._mdMenuHeaderDraw(CLayoutSetting.HeaderY, Msg.MSG.MENU_HEADER_MAGIC_GIRL_LIST);
          this.MagicGirlDraw(0, 0, 0, 0, true);
          g.mdTapDraw(ref this._back_tap, isMagicList );
          break;
        case 1:
          break;
      }
    }
    #endregion
  }
}
