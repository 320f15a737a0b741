/*
 * Shows the user agreement and privacy screens before entering the game, and keeps the enter
 * button enabled only while the agree check mark is shown. Awake hides both text groups, shows the
 * button group and background, and points both viewports at the camera of the "UI Root (2D)"
 * object. A caller yields on ShowUserProtocol, which waits frame by frame until enterGame
 * succeeds. enterGame requires the check mark, switches to the entering-game tip and stores 1
 * under AGREE_PRO_KEY in PlayerPrefs. The agreement is paged over PRO_PAGE_COUNT labels, while the
 * privacy text is a single scrolled label.
 */
using System.Collections;
using UnityEngine;

public class UserProtocol : MonoBehaviour
{
    private readonly string AGREE_PRO_KEY = "agree_user_pro";
    /// <summary>
    /// Number of agreement pages, read from the children AgreeTextLabel0 to AgreeTextLabel4.
    /// </summary>
    private readonly int PRO_PAGE_COUNT = 5;
    public UIIruna2Viewport Viewport;
    public UIIruna2Viewport ViewportPrivacy;
    /// <summary>
    /// Current agreement page, kept between 0 and PRO_PAGE_COUNT - 1 by pageMinus and pageAdd.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Set only by enterGame; ShowUserProtocol returns once it is true.
    /// </summary>
    private bool realEnter = false;
    private GameObject userProRootObj;
    private GameObject privacyRootObj;
    private UILabel page;
    private GameObject enterGameRootObj;
    private GameObject enteringGameTip;
    private GameObject enteringGameBg;
    private GameObject agreeProSprite;
    private UIImageButton enterGameBtn;
    private Transform topLeft;
    private Transform bottomRight;

    private void Awake()
    {
        index = 0;
        realEnter = false;
        userProRootObj = transform.Find("TextGroupAgreement").gameObject;
        privacyRootObj = transform.Find("TextGroupPrivacy").gameObject;
        page = transform.Find("TextGroupAgreement/MainView/tips").GetComponent<UILabel>();
        enterGameRootObj = transform.Find("ButtonGroup").gameObject;
        agreeProSprite = transform.Find("ButtonGroup/CheckBox/Check").gameObject;
        enterGameBtn = transform.Find("ButtonGroup/EnterButton").GetComponent<UIImageButton>();
        topLeft = gameObject.transform.Find("TextGroupAgreement/MainView/TopLeft");
        bottomRight = gameObject.transform.Find("TextGroupAgreement/MainView/BottomRight");

        if (userProRootObj != null)
        {
            userProRootObj.SetActive(false);
        }

        if (privacyRootObj != null)
        {
            privacyRootObj.SetActive(false);
        }

        if (enterGameRootObj != null)
        {
            enterGameRootObj.SetActive(true);
        }

        // The entering tip and background live under a scene object outside this hierarchy and are
        // found by name.
        var rootObj = GameObject.Find("UI Root (2D)");
        enteringGameTip = rootObj.transform.Find("Camera/Panel/stateLabel").gameObject;
        enteringGameBg = rootObj.transform.Find("Camera/Panel/Anchor/Texture").gameObject;

        if (enteringGameTip != null)
        {
            enteringGameTip.SetActive(false);
        }

        if (enteringGameBg != null)
        {
            enteringGameBg.SetActive(true);
        }

        if (Viewport != null)
        {
            var camera = rootObj.transform.Find("Camera").gameObject.GetComponent<Camera>();
            Viewport.sourceCamera = camera;
        }

        if (ViewportPrivacy != null)
        {
            var camera = rootObj.transform.Find("Camera").gameObject.GetComponent<Camera>();
            ViewportPrivacy.sourceCamera = camera;
        }


        PlayerPrefs.HasKey(AGREE_PRO_KEY);

        // The check mark starts shown, so agreement is preselected and the enter button is enabled
        // once ShowUserProtocol calls changeEnterGameBtn.
        agreeProSprite.SetActive(true);
    }

    /// <summary>
    /// Must be started as a coroutine and yielded on; it polls once per frame with no time limit.
    /// </summary>
    public IEnumerator ShowUserProtocol()
    {
        changeEnterGameBtn();

        while (!realEnter)
        {
            yield return null;
        }
    }

    public void enterGame()
    {
        // Tapping enter while the check mark is hidden does nothing.
        if (agreeProSprite != null && agreeProSprite.activeSelf)
        {
            if (userProRootObj != null)
            {
                userProRootObj.SetActive(false);
            }

            if (privacyRootObj != null)
            {
                privacyRootObj.SetActive(false);
            }

            if (enterGameRootObj != null)
            {
                enterGameRootObj.SetActive(false);
            }

            if (enteringGameTip != null)
            {
                enteringGameTip.SetActive(true);
            }

            if (enteringGameBg != null)
            {
                enteringGameBg.SetActive(true);
            }

            realEnter = true;

            // Saved straight away so the stored agreement is written before the game continues.
            PlayerPrefs.SetInt(AGREE_PRO_KEY, 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Opens the agreement at its first page, hiding the button group and the background.
    /// </summary>
    public void showProDetail()
    {
        if (userProRootObj != null)
        {
            userProRootObj.SetActive(true);
        }

        if (privacyRootObj != null)
        {
            privacyRootObj.SetActive(false);
        }

        if (enterGameRootObj != null)
        {
            enterGameRootObj.SetActive(false);
        }

        if (enteringGameBg != null)
        {
            enteringGameBg.SetActive(false);
        }

        index = 0;
        showProWithIndex(index);
    }

    public void showPrivacyDetail()
    {
        if (userProRootObj != null)
        {
            userProRootObj.SetActive(false);
        }

        if (privacyRootObj != null)
        {
            privacyRootObj.SetActive(true);
        }

        if (enterGameRootObj != null)
        {
            enterGameRootObj.SetActive(false);
        }

        if (enteringGameBg != null)
        {
            enteringGameBg.SetActive(false);
        }


        // The label's height times its vertical scale bounds the scroll; for example, localSize.y
        // 1200 at scale 0.5 gives 600.
        var priv0 = privacyRootObj.transform.Find("ScrollView/GriadPanel/PrivTextLabel0").gameObject.GetComponent<UILabel>();
        // Disabling the SpringPosition stops it from moving the camera while the position is reset
        // below.
        var scrollCameraSP = privacyRootObj.transform.Find("ScrollView/ScrollCamera").GetComponent<SpringPosition>();

        if (scrollCameraSP != null)
        {
            scrollCameraSP.enabled = false;
        }

        var scrollCamera = privacyRootObj.transform.Find("ScrollView/ScrollCamera").GetComponent<UIIruna2Viewport>();
        scrollCamera.ScrollArea(Vector3.zero, new Vector2(0, priv0.localSize.y * priv0.transform.localScale.y));
        // y and z are set to 0 so the text shows from its top, while x is kept.
        scrollCamera.transform.localPosition = new Vector3(scrollCamera.transform.localPosition.x, 0, 0);
    }

    /// <summary>
    /// Activates only the label for index, fits the scroll area to that label and returns to the
    /// top as showPrivacyDetail does, then writes the page counter; for example, index 2 shows
    /// "3/5".
    /// </summary>
    private void showProWithIndex(int index)
    {
        if (userProRootObj == null)
        {
            return;
        }

        for (var i = 0; i < PRO_PAGE_COUNT; i++)
        {
            var pageText = userProRootObj.transform.Find("ScrollView/GriadPanel/AgreeTextLabel" + i).gameObject.GetComponent<UILabel>();
            if (i == index)
            {
                pageText.gameObject.SetActive(true);
                var scrollCameraSP = userProRootObj.transform.Find("ScrollView/ScrollCamera").GetComponent<SpringPosition>();

                if (scrollCameraSP != null)
                {
                    scrollCameraSP.enabled = false;
                }

                var scrollCamera = userProRootObj.transform.Find("ScrollView/ScrollCamera").GetComponent<UIIruna2Viewport>();
                scrollCamera.ScrollArea(Vector3.zero, new Vector2(0, pageText.localSize.y * pageText.transform.localScale.y));
                scrollCamera.transform.localPosition = new Vector3(scrollCamera.transform.localPosition.x, 0, 0);
            }
            else
            {
                pageText.gameObject.SetActive(false);
            }
        }

        page.text = (index + 1) + "/" + PRO_PAGE_COUNT;
    }

    public void pageMinus()
    {
        if (index == 0)
        {
            return;
        }

        index--;
        showProWithIndex(index);
    }

    public void pageAdd()
    {
        // Stops at the last page, index PRO_PAGE_COUNT - 1.
        if (index + 1 == PRO_PAGE_COUNT)
        {
            return;
        }

        index++;
        showProWithIndex(index);
    }

    /// <summary>
    /// Returns to the entry screen with the button group and background shown; closePrivacyDetail
    /// does the same.
    /// </summary>
    public void closeProDetail()
    {
        if (userProRootObj != null)
        {
            userProRootObj.SetActive(false);
        }

        if (privacyRootObj != null)
        {
            privacyRootObj.SetActive(false);
        }

        if (enterGameRootObj != null)
        {
            enterGameRootObj.SetActive(true);
        }

        if (enteringGameBg != null)
        {
            enteringGameBg.SetActive(true);
        }
    }

    public void closePrivacyDetail()
    {
        if (userProRootObj != null)
        {
            userProRootObj.SetActive(false);
        }

        if (privacyRootObj != null)
        {
            privacyRootObj.SetActive(false);
        }

        if (enterGameRootObj != null)
        {
            enterGameRootObj.SetActive(true);
        }

        if (enteringGameBg != null)
        {
            enteringGameBg.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles the check mark and keeps the enter button in step with it.
    /// </summary>
    public void agreePro()
    {
        agreeProSprite.SetActive(!agreeProSprite.activeSelf);
        changeEnterGameBtn();
    }

    private void changeEnterGameBtn()
    {
        if (agreeProSprite.activeSelf)
        {
            enterGameBtn.isEnabled = true;
        }
        else
        {
            enterGameBtn.isEnabled = false;
        }
    }
}
