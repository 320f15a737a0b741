/*
 * Builds the object tree that the game's scripts look up by name, and drives it from text
 * commands. Build starts a fresh scene and makes the root with its managers, the agreement dialog,
 * the activity window with its row prefab, and the popup. It hides the panels and the popup, then
 * settles the engine so GameStart's coroutine begins. Run turns tap into a click and heap into a
 * BinaryHeapMin run, and both Build and Run end with Engine.Settle and Screen. Screen prints paths
 * from the root name down, the same form that Find and tap accept.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// The scene objects that the scripts look up, with the values they use, and the host's commands.
public static class Scene
{
    public const string Root = "UI Root (2D)";

    public static string Build()
    {
        // Clears the roots and the running coroutines, so a second Build does not keep the old
        // tree or its coroutines.
        Engine.NewScene();
        var root = new GameObject(Root);
        var mainManager = root.AddComponent<UIMainManager>();
        var dataMgr = root.AddComponent<ActivityButtonManage>();
        // With two free slots, a bonus holding three entries other than orbs fails
        // checkBagCapacity.
        dataMgr.freeBagSlots = 2;
        root.AddComponent<OrbManager>();
        Add<Camera>(root, "Camera");
        Label(root, "Camera/Panel/stateLabel", "Entering the game...");
        Add<UISprite>(root, "Camera/Panel/Anchor/Texture").spriteName = "login_bg";

        var dialog = Add(root, "UserProtocol");
        var protocol = dialog.AddComponent<UserProtocol>();
        var main = Add(dialog, "TextGroupAgreement/MainView");
        Label(main, "tips", "");
        Add(main, "TopLeft");
        Add(main, "BottomRight");
        Button(main, "PrevButton", dialog, "pageMinus");
        Button(main, "NextButton", dialog, "pageAdd");
        Button(main, "CloseButton", dialog, "closeProDetail");
        // Five agreement pages, each 600 wide and 200 taller than the last (1000, 1200 and so on
        // up to 1800), drawn at half scale.
        for (var i = 0; i < 5; i++)
        {
            var page = Label(dialog, "TextGroupAgreement/ScrollView/GriadPanel/AgreeTextLabel" + i, "User agreement, part " + (i + 1));
            page.localSize = new Vector2(600, 1000 + 200 * i);
            page.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }
        protocol.Viewport = ScrollCamera(dialog, "TextGroupAgreement");
        Label(dialog, "TextGroupPrivacy/ScrollView/GriadPanel/PrivTextLabel0", "Privacy policy").localSize = new Vector2(600, 1500);
        protocol.ViewportPrivacy = ScrollCamera(dialog, "TextGroupPrivacy");
        Button(dialog, "TextGroupPrivacy/CloseButton", dialog, "closePrivacyDetail");
        var buttons = Add(dialog, "ButtonGroup");
        Button(buttons, "CheckBox", dialog, "agreePro");
        Add<UISprite>(buttons, "CheckBox/Check").spriteName = "check";
        Button(buttons, "AgreementButton", dialog, "showProDetail");
        Button(buttons, "PrivacyButton", dialog, "showPrivacyDetail");
        // Only EnterButton carries a UIImageButton, and Tap checks its isEnabled before clicking.
        Button(buttons, "EnterButton", dialog, "enterGame").gameObject.AddComponent<UIImageButton>();

        // The order follows UIActiveState, since ChangePanelLoad indexes panels by the enum value:
        // 0 is the activity window and 1 the coin shop label.
        mainManager.panels = new[] { ActivityWindow(root, dataMgr), Label(root, "CoinShop", "CoinShopMenu").gameObject };
        foreach (var panel in mainManager.panels)
        {
            panel.SetActive(false);
        }
        var popup = Add(root, "Popup");
        Label(popup, "Title", "");
        Label(popup, "Des", "");
        // The close button messages the root, where ActivityButtonManage's private closePopup is
        // reached because SendMessage also looks at non-public methods.
        Button(popup, "CloseButton", root, "closePopup");
        popup.SetActive(false);
        dataMgr.popup = popup;

        // GameStart sits on a root of its own, outside Root, so Screen never lists it; its Start
        // coroutine begins in the Settle below.
        new GameObject("GameStart").AddComponent<GameStart>().userProtocol = protocol;
        Engine.Settle();
        return Screen();
    }

    private static GameObject ActivityWindow(GameObject root, ActivityButtonManage dataMgr)
    {
        var window = Add<UIActivityInformManage>(root, "ActivityWindow").gameObject;
        var panel = Add(window, "TotalConsume");
        var manage = panel.AddComponent<AccumlateConsumeManage>();
        manage.reqKey = "totalconsume";
        panel.AddComponent<Camera>().depth = 6;
        Serialize(manage, "title", Label(panel, "Title", ""));
        var scroll = Add<UIScrollWindow>(panel, "ScrollActivityWindow");
        scroll.ViewCamera = Add<UIIruna2Viewport>(scroll.gameObject, "ScrollView/ScrollCamera");
        Add<BoxCollider>(scroll.gameObject, "ScrollView/ScrollCamera/Panel");
        Serialize(manage, "activityWindow", scroll.gameObject);
        Label(panel, "TopIcon/CountdownLabel", "").gameObject.SetActive(false);
        Button(panel, "ChargeButton", panel, "clickCharge");
        Serialize(manage, "button_text", Label(panel, "ChargeButton/Label", ""));

        // The row prefab is its own root; keeping it inactive hides it from GameObject.Find and
        // keeps the engine from waking or starting its behaviours.
        var row = new GameObject("TotalConsumeItem");
        row.SetActive(false);
        // The empty path makes Add return the row itself, so the row gets the collider and a
        // button whose target is null here.
        Button(row, "", null, "clickItem");
        Add<UISprite>(row, "EquipmentIcon").spriteName = "chest";
        row.transform.Find("EquipmentIcon").gameObject.SetActive(false);
        Label(row, "EquipmentLabel", "");
        Label(row, "RequireLabel", "");
        Add<BoxCollider>(row, "Button");
        Add<UIButtonSendMessage>(row, "Button").functionName = "drawGorwFund";
        Add<UISprite>(row, "Button/ButtonSprite");
        Label(row, "Button/Label", "");
        // Registered under the manager's prefab path so that Resources.Load finds it; Instantiate
        // copies keep its inactive state.
        Resources.Add(dataMgr.LIST_PREFAB_PATH, row);
        return window;
    }

    private static UIIruna2Viewport ScrollCamera(GameObject dialog, string group) =>
        Add<SpringPosition>(dialog, group + "/ScrollView/ScrollCamera").gameObject.AddComponent<UIIruna2Viewport>();

    // The object at the slash path below parent, made with any missing objects on the way.
    private static GameObject Add(GameObject parent, string path)
    {
        // Empty segments are skipped, so an empty path returns parent; a child that already has
        // the name is reused, so calls for one path add to the same object.
        foreach (var name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            var child = parent.transform.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.parent = parent.transform;
            }
            parent = child.gameObject;
        }
        return parent;
    }

    private static T Add<T>(GameObject parent, string path) where T : Component, new() => Add(parent, path).AddComponent<T>();

    private static UILabel Label(GameObject parent, string path, string text)
    {
        var label = Add<UILabel>(parent, path);
        label.text = text;
        return label;
    }

    private static UIButtonMessage Button(GameObject parent, string path, GameObject target, string functionName)
    {
        // Both Add calls reach the same object, the second finding the child the first made, so
        // the collider and the button share it.
        Add<BoxCollider>(parent, path);
        var button = Add<UIButtonMessage>(parent, path);
        button.target = target;
        button.functionName = functionName;
        return button;
    }

    // Sets a private [SerializeField] field, as the engine does when it loads a scene.
    private static void Serialize(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    public static GameObject Find(string path)
    {
        // Splits at the first slash only: the first part names an active root and the rest a path
        // below it, as in UI Root (2D)/Popup/CloseButton; a missing root or child gives null.
        var names = path.Split('/', 2);
        var root = GameObject.Find(names[0]);
        return names.Length == 1 ? root : root?.transform.Find(names[1])?.gameObject;
    }

    public static string Run(string command)
    {
        // Splits at the first space only, so a tap path may itself hold spaces, as the root name
        // does.
        var words = command.Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        var said = "commands: tap PATH, heap N N ...\n";
        if (words[0] == "heap")
        {
            var heap = new BinaryHeapMin<int>();
            foreach (var number in argument.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                heap.Enqueue(int.Parse(number));
            }
            // nSize is read once, before the lazy Select starts dequeuing, so DequeueMin is called
            // as many times as the heap's size after all the Enqueue calls.
            said = string.Join(" ", Enumerable.Range(0, heap.nSize).Select(_ => heap.DequeueMin())) + "\n";
        }
        else if (words[0] == "tap")
        {
            said = Tap(argument) ? "" : "refused\n";
        }
        // Settling after each command lets coroutines that the tap started, such as server
        // requests, run until none waits on a pending Task.
        Engine.Settle();
        return said + Screen();
    }

    // Clicks the object, unless it is missing or hidden, or its collider or image button is off.
    private static bool Tap(string path)
    {
        var button = Find(path);
        // A missing collider or image button gives null, which is not false, so only one that is
        // present and off refuses the tap; activeInHierarchy also refuses objects under a hidden
        // parent.
        if (button == null || !button.activeInHierarchy || button.GetComponent<BoxCollider>()?.enabled == false ||
            button.GetComponent<UIImageButton>()?.isEnabled == false)
        {
            return false;
        }
        button.SendMessage("OnClick", null);
        return true;
    }

    // A line for each active object that shows something, as README.md says.
    public static string Screen()
    {
        var text = new StringBuilder();
        Show(text, GameObject.Find(Root)?.transform, "");
        return text.ToString();
    }

    private static void Show(StringBuilder text, Transform transform, string path)
    {
        // An inactive object is skipped with its whole subtree, whatever its children's own flags
        // say.
        if (transform == null || !transform.gameObject.activeSelf)
        {
            return;
        }
        path += transform.gameObject.name;
        var label = transform.GetComponent<UILabel>();
        var sprite = transform.GetComponent<UISprite>();
        var collider = transform.GetComponent<BoxCollider>();
        var button = transform.GetComponent<UIImageButton>();
        var viewport = transform.GetComponent<UIIruna2Viewport>();
        // For example, a label whose text is Entering the game... prints as UI Root
        // (2D)/Camera/Panel/stateLabel "Entering the game..." after two spaces; line breaks in a
        // label become " | ".
        var shown = (label == null ? "" : " \"" + label.text.Replace(Environment.NewLine, " | ") + "\"") +
            (sprite == null ? "" : " sprite=" + sprite.spriteName) +
            (collider == null ? "" : " collider=" + (collider.enabled ? "on" : "off")) +
            (button == null ? "" : " button=" + (button.isEnabled ? "on" : "off")) +
            (viewport == null ? "" : " area=" + viewport.size.y + " y=" + transform.localPosition.y);
        if (shown != "")
        {
            text.AppendLine("  " + path + shown);
        }
        foreach (Transform child in transform)
        {
            Show(text, child, path + "/");
        }
    }
}
