/*
 * Fades a hint panel in or out, showing either the touch or the mouse icon depending on the
 * platform check. Show and Hide reset the shared fade counters and start the Fade coroutine. Each
 * frame, that coroutine raises or lowers the alpha of every child Image and the message label
 * until fadeTime has elapsed, optionally destroying the object at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CDStandZoomNavi : MonoBehaviour {
    [SerializeField]
    private float fadeTime = 0.5f;

    private Image[] panelImages;
    private Image[] PanelImages {
        // All child Images are collected once, including the panel root itself.
        get { return panelImages == null ? panelImages = GetComponentsInChildren<Image>() : panelImages;  }
    }

    private Image panelRoot;
    private Image PanelRoot {
        get { return panelRoot == null ? panelRoot = transform.FindChild( "imgPanelBack" ).GetComponent<Image>() : panelRoot; }
    }

    private Text lblMessage;
    private Text LabelMessage {
        get { return lblMessage == null ? lblMessage = PanelRoot.transform.FindChild( "lblMessage" ).GetComponent<Text>() : lblMessage; }
    }

    private Image imgTouchIcon;
    private Image ImageTouchIcon {
        get { return imgTouchIcon == null ? imgTouchIcon = PanelRoot.transform.FindChild( "imgTouchIcon" ).GetComponent<Image>() : imgTouchIcon; }
    }
    private Image imgMouseIcon;
    private Image ImageMouseIcon {
        get { return imgMouseIcon == null ? imgMouseIcon = PanelRoot.transform.FindChild( "imgMouseIcon" ).GetComponent<Image>() : imgMouseIcon; }
    }

    private bool isFinishFade;
    private float fadeCount;

    private bool destroyFlag;

    void Start () {
        Show();
    }
	
	public void Show() {

        // On a web app the touch icon is hidden and the mouse icon kept; otherwise the reverse.
        if ( CommonDef.IsWebApp() ) {
            ImageTouchIcon.gameObject.SetActive( false );
        } else {
            ImageMouseIcon.gameObject.SetActive( false );
        }

        isFinishFade = false;
        fadeCount = 0.0f;
        destroyFlag = false;
        StartCoroutine( Fade( true ) );
    }

    public void Hide( bool isDestroy ) {
        isFinishFade = false;
        fadeCount = 0.0f;
        destroyFlag = isDestroy;
        StartCoroutine( Fade( false ) );
    }

    private IEnumerator Fade( bool isFadeIn ) {
        while ( !isFinishFade ) {
            if ( fadeCount < fadeTime ) {
                fadeCount += Time.deltaTime;
            }

            // Clamped so that the final frame draws exactly full or zero alpha; Destroy is
            // requested before that last alpha is applied.
            if ( fadeCount >= fadeTime ) {
                fadeCount = fadeTime;
                isFinishFade = true;
                if ( destroyFlag ) {
                    Destroy( gameObject );
                }
            }

            // With fadeTime 0.5, after 0.25 s alpha is 0.5 in either direction, and the panel root
            // gets half of it, 0.25.
            float alpha = fadeCount / fadeTime;

            if ( !isFadeIn ) {
                alpha = 1.0f - alpha;
            }

            foreach ( Image img in PanelImages ) {
                if ( img == PanelRoot ) {
                    img.SetAlpha( alpha * 0.5f );
                } else {
                    img.SetAlpha( alpha );
                }
            }

            LabelMessage.SetAlpha( alpha );

            yield return new WaitForEndOfFrame();
        }
    }
}
