/*
 * A menu button that loads the home scene after destroying leftover objects it finds by name.
 * While IsOn is set, it shows the on sprite, ignores hover and does nothing when activated.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Management;

public class BackHomeBtn : SpriteMenuButton
{
    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;

    private bool isOn = false;

    protected override void Awake()
    {
        base.Awake();
        Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

    protected override void Start()
    {
        base.Start();
    }

    public bool IsOn {
        get{ return isOn; }
        set {
            isOn = value;
            // Turning on also sets the overlay alpha to zero. Turning off swaps only the sprite
            // and leaves the overlay alpha as it is.
            if (isOn) {
                ButtonImage.sprite = onSprite;
                var color = OverlaySprite.color;
                color.a = 0f;
                OverlaySprite.color = color;
            } else {
                ButtonImage.sprite = offSprite;
            }
        }
    }

    protected override void ActionDone()
    {
        if (isOn) {
            return;
        }
        // GameObject.Find returns only active objects. Inactive leftovers with these names stay in
        // place.
        GameObject captureTex = GameObject.Find ("CaptureTex");
        if (captureTex != null) {
            Destroy(captureTex);
        }
        GameObject expeditionInfo = GameObject.Find ("expeditionInfo(Clone)");
        if( expeditionInfo != null ){
            GameObject.Destroy( expeditionInfo );
        }
        GameObject backupTransition = GameObject.Find ("BackupTransition(Clone)");
        if (backupTransition != null) {
        	Destroy(backupTransition);
        }
        // LoadScene finishes on a later frame, so Prepare and the hover call below still run on
        // this button in the current frame.
        UnityEngine.SceneManagement.SceneManager.LoadScene( "HomeView" );

        Prepare();
        base.OnPointerEnter();
    }

    protected override void OnPointerEnter()
    {
        // While on, pointer enter and exit are swallowed, so the hover state does not change.
        if (!isOn) {
            base.OnPointerEnter();
        }
    }

    protected override void OnPointerExit()
    {
        if (!isOn) {
            base.OnPointerExit();
        }
    }
}
