/*
 * Holds one character's id, name, HP, maximum HP, attribute and screen position for the result
 * screen; Init sets the position back to 0,0.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public partial class gameSystem
{
    private struct SResultCharDisp
    {//リザルト画面のキャラ表示等に使用する
        public int id;
        public string name;
        public int hp;
        public int hpMax;
        public MagickAttr attr;
        public int x;
        public int y;

        public void Init(int aId, string aName, int aHp, int aHpMax, MagickAttr aAttr)
        {
            id = aId;
            name = aName;
            hp = aHp;
            hpMax = aHpMax;
            attr = aAttr;
            x = 0;
            y = 0;
        }
        public void SetPos(int aX, int aY)
        {
            x = aX;
            y = aY;
        }
        /// <summary>
        /// Zeroes only the id; every other field keeps its value until the next Init.
        /// </summary>
        public void Clear()
        {
            id = 0;
        }
    }
}
