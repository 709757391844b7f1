/*
 * Shows one material slot that is either empty or filled. An empty slot shows a type label picked
 * by its index, a black base and no cancel button. A filled slot shows the material's name, type,
 * quality colours and icon. Clicking reports the slot as a 1-based string, and removing reports
 * the material's part before the slot is cleared. ComposeAnimation fills a progress bar over about
 * 30 frames, then shows a success or failure mark and spawns a matching effect. Clear resets the
 * bar and both marks.
 */
using UnityEngine;
using System.Collections;

public class MaterialInfoItem : GameCtrlBase
{
    /// <summary>
    /// Slot position 0 to 4; it picks the typeList label and is sent to onClick as index + 1.
    /// </summary>
    private int index;
    public StMaterial stMaterial;
    public DyMaterial dyMaterial;
    private System.Action<string> onClick;
    private System.Action<int> onRemove;
    private bool needCancelBtn;
    /// <summary>
    /// Labels for empty slots, read by index; an index outside 0 to 4 throws in InitUI.
    /// </summary>
    string[] typeList = new string[] { "瞄准镜", "控制器", "枪管", "弹匣", "枪体" };

    /// <summary>
    /// _stMaterial may be null, which builds an empty slot; every field is set before Init because
    /// InitUI reads them.
    /// </summary>
    public static MaterialInfoItem ShowMaterial(GameObject parent, int _index, StMaterial _stMaterial, System.Action<string> _onClick, System.Action<int> _onRemove, bool _needCancelBtn = true)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/MaterialInfoItem"));
        obj.name = "MaterialInfoItem";
        MaterialInfoItem ctrl = obj.GetComponent<MaterialInfoItem>();
        ctrl.index = _index;
        ctrl.stMaterial = _stMaterial;
        ctrl.onClick = _onClick;
        ctrl.onRemove = _onRemove;
        ctrl.needCancelBtn = _needCancelBtn;
        ctrl.Init();
        return ctrl;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        // A null material gives the empty look: type label shown, info and cancel button hidden,
        // black base.
        if (stMaterial == null)
        {
            this["info"].target.gameObject.SetActive(false);
            this["typebase"].Set(typeList[index]);
            this["typebase"].target.gameObject.SetActive(true);
            this["btn_cancel"].target.gameObject.SetActive(false);
            this["base"].Set(Color.black);
        }
        else
        {
            this["info"].target.gameObject.SetActive(true);
            this["typebase"].target.gameObject.SetActive(false);
            // needCancelBtn is read only here; UpdateUI always shows the cancel button.
            this["btn_cancel"].target.gameObject.SetActive(needCancelBtn);
            // Quality is 1-based, so quality 1 uses colour entry 0.
            this["base"].Set(UIManager.UIQualityColorList[stMaterial.quality - 1]);
        }
    }

    /// <summary>
    /// 更新UI信息。
    /// </summary>
    /// <param name="_stMaterial">A st material.</param>
    /// <param name="_dyMaterial">A dy material.</param>
    public void UpdateUI(StMaterial _stMaterial, DyMaterial _dyMaterial)
    {
        stMaterial = _stMaterial;
        dyMaterial = _dyMaterial;
        this["info"].target.gameObject.SetActive(true);
        this["name"].Set(stMaterial.name_cn);
        this["type"].Set(stMaterial.partType);
        this["typebase"].target.gameObject.SetActive(false);
        this["quality"].Set(stMaterial.qualityType);
        this["qualitycolor"].Set(UIManager.UIQualityColorList[stMaterial.quality - 1]);
        // Puts the quality label 5 units right of half the name label's width; e.g. width 80 gives
        // x = 45.
        this["qualitypos"].Set(new Vector3(this["name"].target.GetComponent<UILabel>().width / 2 + 5, -5, 0));
        this["base"].Set(UIManager.UIQualityColorList[stMaterial.quality - 1]);
        this["icon"].Set("WeaponPart_" + stMaterial.id);
        this["btn_cancel"].target.gameObject.SetActive(true);
    }

    public void SelectMaterialType()
    {
        // Slot 0 sends "1", slot 4 sends "5".
        onClick((index + 1).ToString());
    }

    /// <summary>
    /// 移除材料。
    /// </summary>
    public void RemoveMaterial()
    {
        Remove(true);
    }

    /// <summary>
    /// 移除材料。
    /// </summary>
    public void Remove(bool needOnRemove)
    {
        // Passing false clears the slot without the callback; the callback reads stMaterial.part,
        // so it must run before the field is set to null.
        if (needOnRemove)
        {
            onRemove(stMaterial.part);
        }
        stMaterial = null;
        dyMaterial = null;
        this["info"].target.gameObject.SetActive(false);
        this["typebase"].target.gameObject.SetActive(true);
        this["btn_cancel"].target.gameObject.SetActive(false);
        this["base"].Set(Color.black);
    }

    public IEnumerator ComposeAnimation(bool isSuccessed)
    {
        float progress = 0;
        // Progress rises by 1/30 per frame, so the bar fills in about 30 frames and its duration
        // depends on frame rate.
        while (progress < 1)
        {
            progress += 0.033333333333333f;
            this["progress"].Set(progress);
            yield return new WaitForEndOfFrame();
        }
        this[isSuccessed ? "successed" : "failed"].target.gameObject.SetActive(true);
        NGUITools.AddChild(gameObject, Resources.Load<GameObject>(isSuccessed ? "New/Effect/UI/Effect_SuccessCompose" : "New/Effect/UI/Effect_FailedCompose"));
        // The coroutine ends half a second after the effect spawns, so a caller yielding on it
        // waits that long as well.
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// 清空滑动条和图标显示。
    /// </summary>
    public void Clear()
    {
        // Effect objects spawned by ComposeAnimation are left in place; only the bar and the two
        // marks are reset.
        this["progress"].Set(0f);
        this["successed"].target.gameObject.SetActive(false);
        this["failed"].target.gameObject.SetActive(false);
    }
}
