/*
 * Wires every button found under the "MainButtons" and "OptionButtons" children to one shared
 * click handler, then deactivates its own GameObject. Because the wiring happens in Awake, the
 * panel starts hidden but is fully set up when something activates it later.
 */
using UnityEngine;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class EventDebugFunction : MonoBehaviour
{
    private UGUIMenuButton[] btnEventMains;
    private UGUIMenuButton[] btnEventOpts;
    // ==================================================
    //  プロパティ
    // ==================================================

    private HomeView main;
    public HomeView Main
    {
        // The lookup runs only on first access and is then cached. GameObject.Find returns null
        // when no active object is named "HomeView", so calling GetComponent on that result would
        // throw.
        get { return main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>()); }
    }

    private void GetComponentInsts()
    {
        // Find takes child paths relative to this transform. GetComponentsInChildren also collects
        // buttons nested deeper than one level.
        btnEventMains = this.transform.Find("MainButtons").GetComponentsInChildren<UGUIMenuButton>();
        btnEventOpts = this.transform.Find("OptionButtons").GetComponentsInChildren<UGUIMenuButton>();
    }
    private void Awake()
    {
        GetComponentInsts();

        foreach (var btn in btnEventMains)
        {
            btn.onClick = OnClickEvent;
        }
        foreach (var optBtn in btnEventOpts)
        {
            optBtn.onClick = OnClickEvent;
        }
        // Deactivation comes after the handlers are assigned, so the buttons keep their wiring
        // while the panel is hidden.
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// イベント系ボタンが押された時の処理
    /// </summary>
    /// <param name="sender"></param>
    public void OnClickEvent(ClickableObj sender) 
    {

    }
}
