/*
 * Base panel whose Open, Close and Switch only set or toggle the GameObject's active flag;
 * subclasses may override them.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.RichText;
using Quarotor.Foundation;

public class MNVBaseView : MonoBehaviour {
    public virtual void Open() { this.gameObject.SetActive(true); }
    public virtual void Close() { this.gameObject.SetActive(false); }
    public virtual void Switch() { this.gameObject.SetActive(!this.gameObject.activeSelf); }
}
