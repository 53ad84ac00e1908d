/*
 * Scrolls the textures of configured parts horizontally and fades their alpha, and sets the
 * background and foreground camera fields of view at start. Start resolves each part's material,
 * layer and sorting order; Update then eases mainSpeed and alpha toward targets set by SpeedStart
 * and AlphaStart and applies them to every part that has a target.
 */
using UnityEngine;

/// <summary>
/// URを入力したテクスチャを上に重ねると、視差スクロールができる
/// </summary>
public class UVScroll : MonoBehaviour {

    /// <summary>
    /// Used when BgCameraFov or FgCameraFov is left at 0.
    /// </summary>
    private const float defaultFov = 38f;

    /// <summary>
    /// カメラのField of Viewを外から設定する為のクラス
    /// </summary>
    [System.Serializable]
    public class fovValue
    {
        public float BgCameraFov;   // 背景(クエスト)用カメラのField of View
        public float FgCameraFov;   // 前景(クエスト)用カメラのField of View
    }

    /// <summary>
    /// スクロールの対象とその速度
    /// UVスクロールをさせるオブジェクトを登録する
    /// </summary>
    [System.Serializable]
    public class scrollSet
    {
        [Tooltip("対象のパーツ(GameObject)を指定します。")]
        public GameObject target;
        [Tooltip("UVスクロールの最高速度を設定します。\nマイナスの場合は逆にスクロールします。")]
        public float speed;
        [Tooltip("α変更をさせたいパーツにチェックしてください。")]
        public bool isAlphaChange;
        [Tooltip("スプライトスタジオキャラの前に持ってきたい場合にチェックしてください。")]
        public bool isFore;
        /// <summary>
        /// u accumulates this part's texture offset; mat holds its renderer's material, filled in
        /// by Start.
        /// </summary>
        public float u { get; set; }
        public Material mat { get; set; }
    }

    [Header("UVスクロール設定")]
    public scrollSet[] UVScrollSetting;

    [Header("カメラの Field of View")]
    [TooltipAttribute("背景カメラのFoVを変更したい場合はカメラでなくここに設定してください。\n0の場合はデフォルト値(38)になります。")]
    [Range(0f, 179f)]
    public float BgCameraFov;
    [TooltipAttribute("前景カメラのFoVを変更したい場合はカメラでなくここに設定してください。\n0の場合はデフォルト値(38)になります。")]
    [Range(0f, 179f)]
    public float FgCameraFov;

    // スクリプト用
    public float mainSpeed { get; set; }    // UVスクロール全体の速度
    public float alpha { get; set; }        // UVスクロール全体の透過度
    public bool IsStartEnd { get; private set; }

    // TweenParameterは使ってないので正確なAlpha一致の保証が無いから直接数値速度指定で行ってみます。
    private bool isSpeedMove = false;
    /// <summary>
    /// Per-second change applied to mainSpeed while isSpeedMove is set; computed in SpeedStart.
    /// </summary>
    private float moveSpeed = 0f;
    private float targetSpeed;
    private bool isAlphaMove = false;
    /// <summary>
    /// Per-second change applied to alpha while isAlphaMove is set; computed in AlphaStart.
    /// </summary>
    private float moveAlpha = 0f;
    private float targetAlpha;

    void Start() 
    {
        mainSpeed = 1f;
        alpha = 1f;

        // カメラの初期化
        GameObject obj;
        GetSetCamera("CameraBG", out obj);
        if (obj != null)
        {
            obj.camera.fieldOfView = BgCameraFov > 0f ? BgCameraFov : defaultFov;
        }
        GetSetCamera("CameraFG", out obj);
        if (obj != null)
        {
            obj.camera.fieldOfView = FgCameraFov > 0f ? FgCameraFov : defaultFov;
        }

        // 以下UVスクロールの初期化
        int len = UVScrollSetting.Length;

        foreach (scrollSet v in UVScrollSetting)
        {
            if (v.target == null)
            {
                continue;
            }
            // スクロールセットのマテリアルを登録
            v.mat = v.target.renderer.material;
            // レイヤーの設定
            v.target.layer = LayerMask.NameToLayer(v.isFore ? "StageFG" : "StageBG");

            // レンダラーの重なり順番の指定
            // UVScrollSetting 配列の上から順番に重なる
            foreach (var renderer in v.target.GetComponents<Renderer>())
            {
                // The counter drops once per renderer across all parts, so earlier entries draw on
                // top: three parts with one renderer each get 300, 200 and 100.
                renderer.sortingOrder = len * 100;
                len--;
            }
        }

        IsStartEnd = true;
    }

    void Update()
    {
        bool didAlphaMove = false;
        if (isAlphaMove)
        {
            // いちいちTuneでαタグ指定してると時間かかりそうなのでスクリプトでα指定
            alpha += moveAlpha * Time.deltaTime;
            didAlphaMove = true;

            // Ends on reaching or passing the target in the direction of travel, then snaps to it.
            if (moveAlpha > 0 && alpha >= targetAlpha || moveAlpha <= 0 && alpha <= targetAlpha)
            {
                isAlphaMove = false;
                alpha = targetAlpha;
            }
        }

        if (isSpeedMove)
        {
            mainSpeed += moveSpeed * Time.deltaTime;

            if (moveSpeed > 0 && mainSpeed >= targetSpeed || moveSpeed <= 0 && mainSpeed <= targetSpeed)
            {
                isSpeedMove = false;
                mainSpeed = targetSpeed;
            }
        }

        foreach (scrollSet v in UVScrollSetting)
        {
            if (v.target == null)
            {
                continue;
            }

            // UVスクロール
            if (mainSpeed != 0f)
            {
                // The offset grows by mainSpeed * speed per second; with mainSpeed 1 and speed 0.2
                // it moves 0.2 UV units each second.
                v.u += mainSpeed * (Time.deltaTime * v.speed);
                v.mat.SetTextureOffset("_MainTex", new Vector2(v.u, 0f));
            }

            // α変更
            if (didAlphaMove && v.isAlphaChange && v.mat.HasProperty("_Color"))
            {
                // Runs only on frames where alpha changed; a part is deactivated while alpha is
                // exactly 0 and reactivated once it is nonzero.
                v.target.SetActive(alpha != 0f); // 透過度0なら非表示 透過処理結構重たい
                Color color = v.mat.GetColor("_Color");
                color.a = alpha;
                v.mat.SetColor("_Color", color);
            }
        }
    }

    public void AlphaStart(float aTargetVal, float aMoveTime = 1f)
    {
        targetAlpha = aTargetVal;
        // A zero or negative time jumps straight to the target; the move flag still gets set, so
        // the next Update writes the color to the parts and then ends the move.
        if (aMoveTime <= 0f)
        {
            alpha = targetAlpha;
            moveAlpha = 0f;
        }
        else
        {
            // Rate is distance over time: from 1 to 0 in 0.5 s gives -2 per second.
            moveAlpha = (aTargetVal - alpha) / aMoveTime;
        }

        isAlphaMove = true;
    }

    public void SpeedStart(float aTargetVal, float aMoveTime = 1f)
    {
        targetSpeed = aTargetVal;
        if (aMoveTime <= 0f)
        {
            mainSpeed = targetSpeed;
            moveSpeed = 0f;
        }
        else
        {
            // Same scheme as AlphaStart: from 1 to 3 over 2 s gives 1 per second.
            moveSpeed = (aTargetVal - mainSpeed) / aMoveTime;
        }

        isSpeedMove = true;
    }

    /// <summary>
    /// Tries the name with a (Clone) suffix first, then the plain name; aObj is null if neither
    /// exists, which Start checks.
    /// </summary>
    private void GetSetCamera(string aCameraName, out GameObject aObj)
    {
        // ユニークなカメラ名に(Clone)が後ろに付加されているので、チェックしておく
        aObj = GameObject.Find(aCameraName + "(Clone)");

        // 念のため
        if (aObj == null)
        {
            aObj = GameObject.Find(aCameraName);
        }
    }
}
