/*
 * Sorts the lists held by CSortCtrl (owned girls, awakening candidates, owned magic, girl, magic
 * and enemy catalogues, items) by the index m_iSelectedSort, read through the enum for that list.
 * Most comparers check one key and then fall back on the shared attribute rule and finally on
 * pictureBookNo. Work objects are turned into parameter records by ConvGirl and ConvMagic, and
 * comparers return 0 when either lookup fails. ResetOrigin refetches lists from g._workUser, and
 * SetIndexTable records where each origin entry sits in the sorted list so that order can be
 * rebuilt later. Open, Draw, ForceSort, SortReset and GetBtnText drive the sort menu and its
 * button label.
 */
using System.Collections.Generic;

public partial class gameSystem
{
	public partial class CSortCtrl
	{
		/// <summary>
		/// Reads the selection as EZ_GIRL_CAT_SORT; an index that matches no case leaves m_GirlList
		/// in its current order.
		/// </summary>
		private void SortGirlCatList()
		{
			switch ((EZ_GIRL_CAT_SORT)m_iSelectedSort)
			{
			case EZ_GIRL_CAT_SORT.CATALOGUE:
				// Ascending picture-book number: for numbers 12 and 5 the lambda returns 7 for
				// (12,5), so 5 comes first.
				m_GirlList.Sort((ParamMagicGirl a, ParamMagicGirl b) => a.pictureBookNo - b.pictureBookNo);
				break;
			case EZ_GIRL_CAT_SORT.ATTR:
				m_GirlList.Sort(CmpByGirlAttr);
				break;
			case EZ_GIRL_CAT_SORT.RANK:
				m_GirlList.Sort(CmpByGirlRank);
				break;
			}
		}

		private void SortGirlAwakeList()
		{
			switch ((EZ_AWAKE_SORT)m_iSelectedSort)
			{
			case EZ_AWAKE_SORT.CATALOGUE:
				// ConvGirl gives null for an id that PARAM_MAGICGIRL cannot access, so the number
				// is read through SafeCall with 0 as its fallback.
				m_UserGirlList.Sort((WorkMagicGirl a, WorkMagicGirl b) => ConvGirl(a).SafeCall((ParamMagicGirl p) => p.pictureBookNo, 0) - ConvGirl(b).SafeCall((ParamMagicGirl p) => p.pictureBookNo, 0));
				break;
			case EZ_AWAKE_SORT.ATTR:
				m_UserGirlList.Sort(CmpByGirlAttrU);
				break;
			case EZ_AWAKE_SORT.AWAKE:
				m_UserGirlList.Sort(CmpByGirlAwake);
				break;
			}
		}

		/// <summary>
		/// Orders m_UserMagicList by the selection read as EZ_MAGIC_SORT. OBTAIN does not sort; it
		/// swaps the shown list for m_OriginMagicList and keeps the previous list in
		/// m_TmpMagicList.
		/// </summary>
		private void SortMagicList()
		{
			// When a non-zero selection arrives while a list is parked, the parked list comes back
			// first, so the sort below works on it and not on m_OriginMagicList.
			if (m_iSelectedSort != 0 && m_TmpMagicList != null)
			{
				m_UserMagicList = m_TmpMagicList;
				m_TmpMagicList = null;
			}
			switch ((EZ_MAGIC_SORT)m_iSelectedSort)
			{
			case EZ_MAGIC_SORT.OBTAIN:
				// Parks the current list so a later selection can restore it; the displayed list
				// becomes the origin order.
				m_TmpMagicList = m_UserMagicList;
				m_UserMagicList = m_OriginMagicList;
				break;
			case EZ_MAGIC_SORT.ATTR:
				m_UserMagicList.Sort(CmpByMagicAttrU);
				break;
			case EZ_MAGIC_SORT.RANK:
				m_UserMagicList.Sort(CmpByMagicRank);
				break;
			case EZ_MAGIC_SORT.TYPE:
				m_UserMagicList.Sort(CmpByMagicType);
				break;
			case EZ_MAGIC_SORT.CATALOGUE:
				m_UserMagicList.Sort((WorkAction a, WorkAction b) => ConvMagic(a).pictureBookNo - ConvMagic(b).pictureBookNo);
				break;
			case EZ_MAGIC_SORT.PRICE:
				m_UserMagicList.Sort(CmpByMagicPrice);
				break;
			case EZ_MAGIC_SORT.EXP:
				m_UserMagicList.Sort(CmpByMagicExp);
				break;
			}
		}

		/// <summary>
		/// The magic catalogue offers only catalogue number and attribute orders; other indices
		/// leave m_MagicList unchanged.
		/// </summary>
		private void SortMagicCatList()
		{
			switch ((EZ_MAGIC_CAT_SORT)m_iSelectedSort)
			{
			case EZ_MAGIC_CAT_SORT.CATALOGUE:
				m_MagicList.Sort((ParamAction a, ParamAction b) => a.pictureBookNo - b.pictureBookNo);
				break;
			case EZ_MAGIC_CAT_SORT.ATTR:
				m_MagicList.Sort(CmpByMagicAttr);
				break;
			}
		}

		/// <summary>
		/// Same park-and-restore handling as SortMagicList, with one more order, EQUIP, which
		/// relies on the girl and slot set through SetEquipGirl.
		/// </summary>
		private void SortMagicEqList()
		{
			if (m_iSelectedSort != 0 && m_TmpMagicList != null)
			{
				m_UserMagicList = m_TmpMagicList;
				m_TmpMagicList = null;
			}
			switch ((EZ_MAGIC_EQ_SORT)m_iSelectedSort)
			{
			case EZ_MAGIC_EQ_SORT.OBTAIN:
				m_TmpMagicList = m_UserMagicList;
				m_UserMagicList = m_OriginMagicList;
				break;
			case EZ_MAGIC_EQ_SORT.ATTR:
				m_UserMagicList.Sort(CmpByMagicAttrU);
				break;
			case EZ_MAGIC_EQ_SORT.RANK:
				m_UserMagicList.Sort(CmpByMagicRank);
				break;
			case EZ_MAGIC_EQ_SORT.TYPE:
				m_UserMagicList.Sort(CmpByMagicType);
				break;
			case EZ_MAGIC_EQ_SORT.CATALOGUE:
				m_UserMagicList.Sort((WorkAction a, WorkAction b) => ConvMagic(a).pictureBookNo - ConvMagic(b).pictureBookNo);
				break;
			case EZ_MAGIC_EQ_SORT.PRICE:
				m_UserMagicList.Sort(CmpByMagicPrice);
				break;
			case EZ_MAGIC_EQ_SORT.EXP:
				m_UserMagicList.Sort(CmpByMagicExp);
				break;
			case EZ_MAGIC_EQ_SORT.EQUIP:
				m_UserMagicList.Sort(CmpByMagicEquip);
				break;
			}
		}

		/// <summary>
		/// Enemy catalogue: catalogue number or attribute; attribute order pushes unencountered
		/// enemies to the end.
		/// </summary>
		private void SortEnemyList()
		{
			switch ((EZ_ENEMY_CAT_SORT)m_iSelectedSort)
			{
			case EZ_ENEMY_CAT_SORT.CATALOGUE:
				m_EnemyList.Sort((EnemyModel a, EnemyModel b) => a.pictureBookNo - b.pictureBookNo);
				break;
			case EZ_ENEMY_CAT_SORT.ATTR:
				m_EnemyList.Sort(CmpByEnemyAttr);
				break;
			}
		}

		private void SortItemList()
		{
			switch ((EZ_ITEM_SORT)m_iSelectedSort)
			{
			case EZ_ITEM_SORT.CATALOGUE:
				// Items are ordered by ascending key; the WorkItem value is not consulted.
				m_UserItemList.Sort((CKeyValue<int, WorkItem> a, CKeyValue<int, WorkItem> b) => a.Key - b.Key);
				break;
			}
		}

		/// <summary>
		/// Does nothing if no menu taps exist. Otherwise it resets the step to READY and the window
		/// counter to 0, so Draw replays the opening animation.
		/// </summary>
		public void Open()
		{
			if (m_aSortMenuTap != null)
			{
				m_bDrawMenu = true;
				m_eStep = EZ_SORT_STEP.READY;
				m_iWinCount = 0;
			}
		}

		/// <summary>
		/// An index at or past the tap count becomes 0; for 4 taps, ForceSort(9) selects 0. The
		/// default -1 keeps the current selection and only sets m_bForce. A valid index also
		/// overwrites m_iOldSort.
		/// </summary>
		public void ForceSort(int iSortId = -1)
		{
			if (m_aSortMenuTap.Length <= iSortId)
			{
				iSortId = 0;
			}
			if (iSortId != -1)
			{
				m_iSelectedSort = m_iOldSort = iSortId;
			}
			m_bForce = true;
		}

		public void SortReset()
		{
			m_iSelectedSort = m_iOldSort = 0;
		}

		/// <summary>
		/// Forces index 7; when fewer than 8 menu taps exist, ForceSort turns this into 0.
		/// </summary>
		public void SetEquipMagic()
		{
			ForceSort(7);
		}

		/// <summary>
		/// For each mode it returns the label at the current selection. An out-of-range selection
		/// resets both the selection and m_iOldSort to 0 and returns the first label. Any other
		/// mode gets the generic sort text.
		/// </summary>
		public string GetBtnText()
		{
			switch (m_eSortMode)
			{
			case EZ_SORT_MODE.GIRL:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asGirlSort.Length)
				{
					return mc_asGirlSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asGirlSort[0];
			case EZ_SORT_MODE.GIRL_CATALOGUE:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asGirlCatSort.Length)
				{
					return mc_asGirlCatSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asGirlCatSort[0];
			case EZ_SORT_MODE.GIRL_AWAKE:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asAwakeSort.Length)
				{
					return mc_asAwakeSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asAwakeSort[0];
			case EZ_SORT_MODE.MAGIC:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asMagicSort.Length)
				{
					return mc_asMagicSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asMagicSort[0];
			case EZ_SORT_MODE.MAGIC_EQUIP:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asMagicEqSort.Length)
				{
					return mc_asMagicEqSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asMagicEqSort[0];
			case EZ_SORT_MODE.MAGIC_CATALOGUE:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asMagicCatSort.Length)
				{
					return mc_asMagicCatSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asMagicCatSort[0];
			case EZ_SORT_MODE.ENEMY_CATALOGUE:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asEnemyCatSort.Length)
				{
					return mc_asEnemyCatSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asEnemyCatSort[0];
			case EZ_SORT_MODE.PRESENT:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asPresentSort.Length)
				{
					return mc_asPresentSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asPresentSort[0];
			case EZ_SORT_MODE.ITEM:
				if (0 <= m_iSelectedSort && m_iSelectedSort < mc_asItemSort.Length)
				{
					return mc_asItemSort[m_iSelectedSort];
				}
				SortReset();
				return mc_asItemSort[0];
			default:
				return Msg.MSG.COMMON_JAP_SORT;
			}
		}

		/// <summary>
		/// Returns early when the menu is hidden or has no taps. DialogDraw advances m_iWinCount by
		/// ref, and the taps are drawn only once it reaches DZ_WIN_ANIM_TIME.
		/// </summary>
		public void Draw()
		{
			if (!m_bDrawMenu || m_aSortMenuTap == null)
			{
				return;
			}
			g.mdFadeDraw(127);
			CMenuBase.DialogDraw(mc_iSortWinPosX, mc_iSortWinPosY, 624, 400, ref m_aSortChangeTap, true, ref m_iWinCount);
			if (m_iWinCount < CMenuBase.DZ_WIN_ANIM_TIME)
			{
				return;
			}
			// The selected tap uses the Other state and every other tap uses Disable, which marks
			// the current choice; each tap gets sound 301.
			for (int i = 0; i < m_aSortMenuTap.Length; i++)
			{
				if (i == m_iSelectedSort)
				{
					m_aSortMenuTap[i].SetPtnNo(ETapNew.Diamond, ETapNewState.Other);
				}
				else
				{
					m_aSortMenuTap[i].SetPtnNo(ETapNew.Diamond, ETapNewState.Disable);
				}
				m_aSortMenuTap[i].SetSe(301);
			}
			g.mdTapDraw(ref m_aSortMenuTap, true, -1, -1, 100, 100);
			m_aSortChangeTap[0].SetFontColor(-13172736);
		}

		/// <summary>
		/// Orders by position in m_OriginGirlList. IndexOf returns -1 for an entry not found, so
		/// such an entry sorts before every listed one.
		/// </summary>
		private int CmpByGirlObtain(WorkMagicGirl a, WorkMagicGirl b)
		{
			int indexA = m_OriginGirlList.IndexOf(a);
			int indexB = m_OriginGirlList.IndexOf(b);
			int diff = indexA - indexB;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		/// <summary>
		/// Subtracting b from a puts higher levels first: levels 40 and 25 give -15 for (40,25).
		/// </summary>
		private int CmpByGirlLv(WorkMagicGirl a, WorkMagicGirl b)
		{
			int diff = b.level - a.level;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		private int CmpByGirlHP(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			// Total HP is base hp plus hpAdd plus autoUpHp, passed through GetEquipAdd for the Hp
			// target; hpB minus hpA puts the larger total first.
			int hpA = a.GetEquipAdd(EffectTarget2.Hp, ConvGirl(a).hp + a.hpAdd + a.autoUpHp);
			int hpB = b.GetEquipAdd(EffectTarget2.Hp, ConvGirl(b).hp + b.hpAdd + b.autoUpHp);
			int diff = hpB - hpA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		private int CmpByGirlMP(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			// Same pattern as HP, using mp, mpAdd and autoUpMp.
			int mpA = a.GetEquipAdd(EffectTarget2.Mp, ConvGirl(a).mp + a.mpAdd + a.autoUpMp);
			int mpB = b.GetEquipAdd(EffectTarget2.Mp, ConvGirl(b).mp + b.mpAdd + b.autoUpMp);
			int diff = mpB - mpA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		private int CmpByGirlMA(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			// MA and MD add no auto-up term, only the base value plus its Add field.
			int maA = a.GetEquipAdd(EffectTarget2.Ma, ConvGirl(a).ma + a.maAdd);
			int maB = b.GetEquipAdd(EffectTarget2.Ma, ConvGirl(b).ma + b.maAdd);
			int diff = maB - maA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		private int CmpByGirlMD(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			int mdA = a.GetEquipAdd(EffectTarget2.Md, ConvGirl(a).md + a.mdAdd);
			int mdB = b.GetEquipAdd(EffectTarget2.Md, ConvGirl(b).md + b.mdAdd);
			int diff = mdB - mdA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		/// <summary>
		/// No speed value is compared here; after the null guard the order is the attribute rule
		/// alone.
		/// </summary>
		private int CmpByGirlSPD(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			return CmpByGirlAttrU(a, b);
		}

		/// <summary>
		/// Attribute value 0 is moved to 6, so it falls after attributes 1 to 5. Unowned girls in
		/// catalogue mode get 100 and go last. For attributes 0 and 2 the difference is 6-2=4, so
		/// the girl with 2 comes first. Ties fall to ascending picture-book number.
		/// </summary>
		private int CmpByGirlAttr(ParamMagicGirl a, ParamMagicGirl b)
		{
			int attrA = (int)a.attr;
			int attrB = (int)b.attr;
			if (attrA == 0)
			{
				attrA = 6;
			}
			if (attrB == 0)
			{
				attrB = 6;
			}
			if (IsForbiddenGirl(a))
			{
				attrA = 100;
			}
			if (IsForbiddenGirl(b))
			{
				attrB = 100;
			}
			int diff = attrA - attrB;
			if (diff != 0)
			{
				return diff;
			}
			return a.pictureBookNo - b.pictureBookNo;
		}

		private int CmpByGirlAttrU(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			return CmpByGirlAttr(ConvGirl(a), ConvGirl(b));
		}

		/// <summary>
		/// Higher rarity first (rankB minus rankA). An unowned catalogue girl gets -1 and sorts
		/// after every rank 0 or above; ties use the attribute rule.
		/// </summary>
		private int CmpByGirlRank(ParamMagicGirl a, ParamMagicGirl b)
		{
			int rankA = (int)a.rare;
			int rankB = (int)b.rare;
			if (IsForbiddenGirl(a))
			{
				rankA = -1;
			}
			if (IsForbiddenGirl(b))
			{
				rankB = -1;
			}
			int diff = rankB - rankA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttr(a, b);
		}

		private int CmpByGirlRankU(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			return CmpByGirlRank(ConvGirl(a), ConvGirl(b));
		}

		/// <summary>
		/// Maps each girl's origin index through m_AwakeList.AtKey and asks the user data whether
		/// that girl can awaken. A 1 minus 0 difference puts girls that can awaken first.
		/// </summary>
		private int CmpByGirlAwake(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			int idA = m_OriginGirlList.IndexOf(a);
			int idB = m_OriginGirlList.IndexOf(b);
			idA = m_AwakeList.AtKey(idA);
			idB = m_AwakeList.AtKey(idB);
			int canAwakeA = (g._workUser.IsCanMagicGirlAwake(idA) ? 1 : 0);
			int canAwakeB = (g._workUser.IsCanMagicGirlAwake(idB) ? 1 : 0);
			int diff = canAwakeB - canAwakeA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		private int CmpByGirlPrice(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			int priceA = CalcGirlPrice(a);
			int priceB = CalcGirlPrice(b);
			int diff = priceB - priceA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		/// <summary>
		/// Rate by rarity is N and NN 0, R 1, SR 2, SSR 3, UR 4, multiplied by level; an SR at
		/// level 30 gives 60. A rarity not listed, or an unresolved girl, gives 0.
		/// </summary>
		public int CalcGirlPrice(WorkMagicGirl pGirl)
		{
			int rate = 0;
			if (ConvGirl(pGirl) == null)
			{
				return rate;
			}
			switch (ConvGirl(pGirl).rare)
			{
			case RareType.N:
				rate = 0;
				break;
			case RareType.NN:
				rate = 0;
				break;
			case RareType.R:
				rate = 1;
				break;
			case RareType.SR:
				rate = 2;
				break;
			case RareType.SSR:
				rate = 3;
				break;
			case RareType.UR:
				rate = 4;
				break;
			}
			return rate * pGirl.level;
		}

		/// <summary>
		/// A leader value r becomes (r+1)*10 and a member value m becomes (m+1)*10+1. Girls in
		/// neither role keep -1, and adding 100 gives 99. So leader 0 is 10, member 0 is 11, member
		/// 2 is 31, and outsiders 99; the lowest comes first.
		/// </summary>
		private int CmpByGirlParty(WorkMagicGirl a, WorkMagicGirl b)
		{
			if (ConvGirl(a) == null || ConvGirl(b) == null)
			{
				return 0;
			}
			int indexA = m_OriginGirlList.IndexOf(a);
			int indexB = m_OriginGirlList.IndexOf(b);
			int orderA = g._workUser.IsPartyReader(indexA);
			if (orderA != -1)
			{
				orderA++;
				orderA *= 10;
			}
			else
			{
				orderA = g._workUser.IsPartyMember(indexA);
				if (orderA != -1)
				{
					orderA++;
					orderA *= 10;
					orderA++;
				}
				else
				{
					orderA += 100;
				}
			}
			int orderB = g._workUser.IsPartyReader(indexB);
			if (orderB != -1)
			{
				orderB++;
				orderB *= 10;
			}
			else
			{
				orderB = g._workUser.IsPartyMember(indexB);
				if (orderB != -1)
				{
					orderB++;
					orderB *= 10;
					orderB++;
				}
				else
				{
					orderB += 100;
				}
			}
			int diff = orderA - orderB;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByGirlAttrU(a, b);
		}

		/// <summary>
		/// Magic counterpart of CmpByGirlObtain; entries missing from m_OriginMagicList give -1 and
		/// come first.
		/// </summary>
		private int CmpByMagicObtain(WorkAction a, WorkAction b)
		{
			int indexA = m_OriginMagicList.IndexOf(a);
			int indexB = m_OriginMagicList.IndexOf(b);
			int diff = indexA - indexB;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByMagicAttrU(a, b);
		}

		/// <summary>
		/// Same ordering rule as CmpByGirlAttr. Here the 100 applies to magic missing from
		/// magickGetList, but only in MAGIC_CATALOGUE mode.
		/// </summary>
		private int CmpByMagicAttr(ParamAction a, ParamAction b)
		{
			int attrA = (int)a.attr;
			int attrB = (int)b.attr;
			if (attrA == 0)
			{
				attrA = 6;
			}
			if (attrB == 0)
			{
				attrB = 6;
			}
			if (IsForbiddenMagic(a))
			{
				attrA = 100;
			}
			if (IsForbiddenMagic(b))
			{
				attrB = 100;
			}
			int diff = attrA - attrB;
			if (diff != 0)
			{
				return diff;
			}
			return a.pictureBookNo - b.pictureBookNo;
		}

		private int CmpByMagicAttrU(WorkAction a, WorkAction b)
		{
			if (ConvMagic(a) == null || ConvMagic(b) == null)
			{
				return 0;
			}
			return CmpByMagicAttr(ConvMagic(a), ConvMagic(b));
		}

		private int CmpByMagicRank(WorkAction a, WorkAction b)
		{
			if (ConvMagic(a) == null || ConvMagic(b) == null)
			{
				return 0;
			}
			// Higher rare value first, then the attribute rule.
			int diff = (int)ConvMagic(b).rare - (int)ConvMagic(a).rare;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByMagicAttrU(a, b);
		}

		private int CmpByMagicType(WorkAction a, WorkAction b)
		{
			if (ConvMagic(a) == null || ConvMagic(b) == null)
			{
				return 0;
			}
			// Ascending freeMagickType, unlike the rank, price and exp orders, which put the
			// higher value first.
			int diff = (int)ConvMagic(a).freeMagickType - (int)ConvMagic(b).freeMagickType;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByMagicAttrU(a, b);
		}

		private int CmpByMagicPrice(WorkAction a, WorkAction b)
		{
			if (ConvMagic(a) == null || ConvMagic(b) == null)
			{
				return 0;
			}
			// Value is sellPrice times level, so price 50 at level 3 (150) comes before price 100
			// at level 1.
			int priceA = ConvMagic(a).sellPrice * a.level;
			int priceB = ConvMagic(b).sellPrice * b.level;
			int diff = priceB - priceA;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByMagicAttrU(a, b);
		}

		private int CmpByMagicExp(WorkAction a, WorkAction b)
		{
			if (ConvMagic(a) == null || ConvMagic(b) == null)
			{
				return 0;
			}
			// Higher composeExp first.
			int diff = ConvMagic(b).composeExp - ConvMagic(a).composeExp;
			if (diff != 0)
			{
				return diff;
			}
			return CmpByMagicAttrU(a, b);
		}

		private int CmpByMagicEquip(WorkAction a, WorkAction b)
		{
			if (ConvMagic(a) == null || ConvMagic(b) == null)
			{
				return 0;
			}
			// IsEquipable yields 1 or 0, so b minus a lists the magic that fits the selected slot
			// before the magic that does not.
			int diff = IsEquipable(ConvMagic(b)) - IsEquipable(ConvMagic(a));
			if (diff != 0)
			{
				return diff;
			}
			return CmpByMagicAttrU(a, b);
		}

		/// <summary>
		/// Each call scans PARAM_ENEMY.Values for both ids and stops once both are found.
		/// Unencountered enemies get 100 in every sort mode, not only in a catalogue mode.
		/// </summary>
		private int CmpByEnemyAttr(EnemyModel a, EnemyModel b)
		{
			ParamEnemy enemyA = null;
			ParamEnemy enemyB = null;
			foreach (ParamEnemy enemy in PARAM_ENEMY.Values)
			{
				if (enemyA != null && enemyB != null)
				{
					break;
				}
				if (enemy.id == a.id)
				{
					enemyA = enemy;
				}
				if (enemy.id == b.id)
				{
					enemyB = enemy;
				}
			}
			int attrA = (int)enemyA.attr;
			int attrB = (int)enemyB.attr;
			if (attrA == 0)
			{
				attrA = 6;
			}
			if (attrB == 0)
			{
				attrB = 6;
			}
			if (IsForbiddenEnemy(a))
			{
				attrA = 100;
			}
			if (IsForbiddenEnemy(b))
			{
				attrB = 100;
			}
			if (attrA - attrB != 0)
			{
				return attrA - attrB;
			}
			return a.pictureBookNo - b.pictureBookNo;
		}

		/// <summary>
		/// Passing -1 for iEquipId keeps the slot chosen earlier and changes only the girl.
		/// </summary>
		public void SetEquipGirl(ParamMagicGirl pGirl, int iEquipId = -1)
		{
			m_EquipGirl = pGirl;
			if (iEquipId != -1)
			{
				SetEquipId(iEquipId);
			}
		}

		/// <summary>
		/// Without a girl, or with m_iEquipId outside eq, the result is 0. An inactive slot is
		/// replaced by releaseEq, and the magic must pass both that slot's rarity check and its
		/// attribute check to return 1.
		/// </summary>
		public int IsEquipable(ParamAction pMagic)
		{
			if (m_EquipGirl != null)
			{
				GirlEquip girlEquip = null;
				if (0 <= m_iEquipId && m_iEquipId < m_EquipGirl.eq.Length)
				{
					girlEquip = m_EquipGirl.eq[m_iEquipId];
					if (!girlEquip.isActive)
					{
						girlEquip = m_EquipGirl.releaseEq;
					}
				}
				if (girlEquip != null && girlEquip.RareCheck(pMagic.rare) && girlEquip.AttrCheck(pMagic.attr))
				{
					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// A girl counts as forbidden only in GIRL_CATALOGUE mode, and only when her picture-book
		/// number is not in girlGetList.
		/// </summary>
		private bool IsForbiddenGirl(ParamMagicGirl pGirl)
		{
			if (m_eSortMode != EZ_SORT_MODE.GIRL_CATALOGUE)
			{
				return false;
			}
			if (g._workUser.girlGetList.Contains(pGirl.pictureBookNo))
			{
				return false;
			}
			return true;
		}

		private bool IsForbiddenMagic(ParamAction pMagic)
		{
			if (m_eSortMode != EZ_SORT_MODE.MAGIC_CATALOGUE)
			{
				return false;
			}
			if (g._workUser.magickGetList.Contains(pMagic.pictureBookNo))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Unlike the girl and magic checks, this one does not look at the sort mode.
		/// </summary>
		private bool IsForbiddenEnemy(EnemyModel pEnemy)
		{
			if (g._workUser.enemyEncountList.Contains(pEnemy.pictureBookNo))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// For each origin position j it stores that entry's index in the sorted list: origin
		/// [A,B,C] shown as [C,A,B] gives [1,2,0]. The array is sized from the user list only on
		/// the first call and is reused afterwards.
		/// </summary>
		public void SetIndexTable()
		{
			switch (m_eSortMode)
			{
			case EZ_SORT_MODE.GIRL:
			case EZ_SORT_MODE.GIRL_AWAKE:
			{
				if (m_aiIndexTable == null)
				{
					m_aiIndexTable = new int[m_UserGirlList.Count];
				}
				for (int j = 0; j < m_aiIndexTable.Length; j++)
				{
					m_aiIndexTable[j] = m_UserGirlList.IndexOf(m_OriginGirlList[j]);
				}
				break;
			}
			case EZ_SORT_MODE.MAGIC:
			case EZ_SORT_MODE.MAGIC_EQUIP:
			{
				if (m_aiIndexTable == null)
				{
					m_aiIndexTable = new int[m_UserMagicList.Count];
				}
				for (int i = 0; i < m_aiIndexTable.Length; i++)
				{
					m_aiIndexTable[i] = m_UserMagicList.IndexOf(m_OriginMagicList[i]);
				}
				break;
			}
			case EZ_SORT_MODE.ITEM:
			{
				if (m_aiIndexTable == null)
				{
					m_aiIndexTable = new int[m_UserItemList.Count];
				}
				for (int k = 0; k < m_aiIndexTable.Length; k++)
				{
					m_aiIndexTable[k] = m_UserItemList.IndexOf(m_OriginItemList.At(k));
				}
				break;
			}
			}
		}

		public int[] GetIndexTable()
		{
			return m_aiIndexTable;
		}

		/// <summary>
		/// Fetches fresh copies and, when an index table exists, writes fresh entry j to position
		/// table[j], so the displayed order survives the refresh. With table [1,2,0], fresh A, B
		/// and C land at 1, 2 and 0, giving [C,A,B]. GIRL_AWAKE builds its lists from
		/// m_OriginGirlList without fetching again.
		/// </summary>
		public void ResetOrigin()
		{
			switch (m_eSortMode)
			{
			case EZ_SORT_MODE.GIRL:
			{
				m_OriginGirlList = g._workUser.CopyMagicGirlList();
				m_UserGirlList = g._workUser.CopyMagicGirlList();
				m_TmpGirlList = g._workUser.CopyMagicGirlList();
				if (m_aiIndexTable != null)
				{
					for (int j = 0; j < m_UserGirlList.Count; j++)
					{
						m_UserGirlList[m_aiIndexTable[j]] = m_TmpGirlList[j];
					}
				}
				m_TmpGirlList = null;
				break;
			}
			case EZ_SORT_MODE.GIRL_AWAKE:
			{
				m_UserGirlList = new List<WorkMagicGirl>(m_OriginGirlList);
				m_TmpGirlList = new List<WorkMagicGirl>(m_OriginGirlList);
				if (m_aiIndexTable != null)
				{
					for (int i = 0; i < m_UserGirlList.Count; i++)
					{
						m_UserGirlList[m_aiIndexTable[i]] = m_TmpGirlList[i];
					}
				}
				m_TmpGirlList = null;
				break;
			}
			case EZ_SORT_MODE.MAGIC:
			case EZ_SORT_MODE.MAGIC_EQUIP:
			{
				m_OriginMagicList = g._workUser.CopyMagicList();
				m_UserMagicList = g._workUser.CopyMagicList();
				m_TmpMagicList = g._workUser.CopyMagicList();
				if (m_aiIndexTable != null)
				{
					for (int k = 0; k < m_UserMagicList.Count; k++)
					{
						m_UserMagicList[m_aiIndexTable[k]] = m_TmpMagicList[k];
					}
				}
				break;
			}
			case EZ_SORT_MODE.ITEM:
			{
				m_OriginItemList = g._workUser.CopyItemList();
				m_UserItemList = g._workUser.CopyItemList();
				if (m_aiIndexTable != null)
				{
					for (int l = 0; l < m_UserItemList.Count; l++)
					{
						m_UserItemList[m_aiIndexTable[l]] = m_OriginItemList[l];
					}
				}
				break;
			}
			}
		}

		/// <summary>
		/// Returns null when PARAM_MAGICGIRL cannot access the id; the comparers check for that and
		/// return 0 before reading any field.
		/// </summary>
		private ParamMagicGirl ConvGirl(WorkMagicGirl pGirl)
		{
			ParamMagicGirl result = null;
			if (PARAM_MAGICGIRL.IsAccess(pGirl.id))
			{
				result = PARAM_MAGICGIRL[pGirl.id];
			}
			return result;
		}

		/// <summary>
		/// Magic counterpart of ConvGirl, looking the id up in PARAM_ACTION.
		/// </summary>
		private ParamAction ConvMagic(WorkAction pMagic)
		{
			ParamAction result = null;
			if (PARAM_ACTION.IsAccess(pMagic.id))
			{
				result = PARAM_ACTION[pMagic.id];
			}
			return result;
		}
	}
}
