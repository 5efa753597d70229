/*
 * Exercises library components one at a time, each assembled by hand on GameObjects inside a fresh
 * GameRun, then driven with scripted run.Do commands (wait, tap, hold, drop, key) and checked
 * through component state and the lines that run.Logged finds. Private helpers build the fixtures.
 * Child hangs a named object under the main menu page. Prefab makes a prefab with the requested
 * components plus a collider, a scroll drag and a labelled child. Asset writes a file under a
 * Resources folder that Dispose deletes. Json parses single-quoted JSON literals. Many tests build
 * an object inactive, wire its fields, and only then switch it on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.ChildLock;
using Assets.CyneTec.Unity3D.HandHint;
using Assets.CyneTec.Unity3D.HandHint.Drag;
using Assets.CyneTec.Unity3D.HandHint.Swipe;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.Layout;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using Assets.CyneTec.Unity3D.Settings;
using Assets.CyneTec.Unity3D.SplashScreen;
using Assets.Scripts;
using Assets.Scripts.Models.MagicForest.DebugTool;
using Boomlagoon.JSON;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The library parts that no page of the game reaches, each built in the test as its callers would.</summary>
public class LibraryTests : IDisposable
{
    /// <summary>
    /// Path prefix of the main menu page, used for run.Find and for tap and hold commands; Child
    /// trims the trailing slash before looking the page up.
    /// </summary>
    private const string Menu = "Scene/MainMenuPage/";
    /// <summary>
    /// Sits under the test binary's base directory, so Asset and Dispose always agree on the same
    /// folder whichever test is running.
    /// </summary>
    private static readonly string AssetDir = Path.Combine(AppContext.BaseDirectory, "Resources", "LibraryTest");

    public void Dispose()
    {
        // xUnit disposes the class instance after each test, so files written by Asset do not
        // reach the next test. The existence check matters because Directory.Delete throws
        // DirectoryNotFoundException for a missing folder, and most tests never write one.
        if (Directory.Exists(AssetDir)) Directory.Delete(AssetDir, true);
    }

    /// <summary>A file that Resources.Load finds under LibraryTest/.</summary>
    private static void Asset(string file, string text)
    {
        Directory.CreateDirectory(AssetDir);
        // Latin1 writes each character below 256 as exactly one byte, so strings holding control
        // or high characters reach disk byte for byte instead of as UTF-8 sequences.
        File.WriteAllText(Path.Combine(AssetDir, file), text, System.Text.Encoding.Latin1);
    }

    /// <summary>
    /// Passing active false lets a test add components and fill their fields before the object is
    /// switched on.
    /// </summary>
    private static GameObject Child(GameRun run, string name, bool active = true)
    {
        var child = Scene.Child(run.Find(Menu.TrimEnd('/')), name);
        child.SetActive(active);
        return child;
    }

    /// <summary>A prefab with these components, a collider, a drag to scroll and a labelled child.</summary>
    private static GameObject Prefab(string name, params Type[] types)
    {
        var prefab = Scene.PrefabObject(name);
        // Adds each requested type in turn, so one helper serves every settings row, including
        // types known only by reflection.
        Array.ForEach(types, type => prefab.AddComponent(type));
        prefab.AddComponent<UIDragScrollView>();
        prefab.AddComponent<BoxCollider>().size = new Vector3(600, 60);
        // This child is created last and is the prefab's first child; the radio group setup later
        // reads it back through GetChild(0).
        Scene.Child(prefab, "Label").AddComponent<UILabel>();
        return prefab;
    }

    /// <summary>
    /// Test literals use single quotes to avoid escaping. Every apostrophe becomes a double quote,
    /// so a value in these literals cannot itself contain an apostrophe.
    /// </summary>
    private static JSONObject Json(string text) => JSONObject.Parse(text.Replace('\'', '"'));

    [Fact]
    public void SettingsRowsStartQuietlyRaiseOnChangeWhenChangedAndTheRedirectOpensItsPage()
    {
        using var run = new GameRun();
        var go = Child(run, "Settings", false);
        var helper = go.AddComponent<SettingsHelper>();
        helper.ScrollView = go.AddComponent<UIScrollView>();
        helper.Background = go.AddComponent<UISprite>();
        go.AddComponent<UIPanel>();
        helper.SettingsList = Scene.Child(go, "List").AddComponent<UIList>();
        // The simple button type is looked up by name in SettingsHelper's assembly. That gives a
        // Type rather than a compile-time type, which is why its control is added later through
        // MakeGenericMethod.
        var button = typeof(SettingsHelper).Assembly.GetType("Assets.CyneTec.Unity3D.Settings.SettingsButtonSimple");
        helper.CheckboxPrefab = Prefab("Checkbox", typeof(SettingsCheckbox), typeof(UIToggle));
        helper.SliderPrefab = Prefab("Slider", typeof(SettingsSlider), typeof(UISlider));
        helper.TitlePrefab = Prefab("Title", typeof(SettingsTitle));
        helper.RedirectPrefab = Prefab("Redirect", typeof(SettingsRedirect));
        helper.ButtonSimplePrefab = Prefab("Button", button);
        helper.RadioButtonsGroupPrefab = Prefab("Radio", typeof(SettingsRadioButtonGroup), typeof(UISprite));
        var group = helper.RadioButtonsGroupPrefab.GetComponent<SettingsRadioButtonGroup>();
        // The radio group's prefab needs its own label, content list and choice prefab before rows
        // are built from it.
        group.Label = group.transform.GetChild(0).GetComponent<UILabel>();
        group.ContentList = Scene.Child(group.gameObject, "Content").AddComponent<UIList>();
        group.RadioButtonPrefab = Prefab("Choice", typeof(UIToggle));
        // Activated only after every prefab is assigned, so the helper starts with all its row
        // templates in place.
        go.SetActive(true);

        var changes = new List<object>();
        // Each InitValue call comes before its OnChange is attached, and the test expects changes
        // to stay empty. Setting a start value must not raise OnChange.
        helper.AddControl<SettingsTitle>().Label = "Sound";
        var check = helper.AddControl<SettingsCheckbox>();
        check.InitValue(false);
        check.OnChange = value => changes.Add(value);
        var slider = helper.AddControl<SettingsSlider>();
        slider.Max = 200;
        // With Max 200, a value of 50 shows as a slider value of 0.25 (50 / 200). Moving the
        // slider to 0.75 later reports 150 (0.75 × 200).
        slider.InitValue(50);
        slider.OnChange = value => changes.Add(value);
        var radio = helper.AddControl<SettingsRadioButtonGroup>();
        // Center picks the middle of the three choices, which shows as "False True False". Tapping
        // the third choice later reports Right.
        radio.InitValue(TextAlignment.Center);
        radio.OnChange = changes.Add;
        typeof(SettingsHelper).GetMethod("AddControl").MakeGenericMethod(button).Invoke(helper, null);
        helper.AddControl<SettingsRedirect>().TargetPanel = Scene.Get<Assets.Scripts.Pages.GameMenuPage>();
        run.Do("wait 0.1");
        var choices = radio.ContentList.GetComponentsInChildren<UIToggle>();
        // Row names carry their insertion index as a prefix, so the joined names show both the
        // order and the kind of each row.
        Assert.Equal("0.Title 1.Checkbox 2.Slider 3.Radio 4.Button 5.Redirect", string.Join(" ", helper.SettingsList.transform.Cast<Transform>().Select(t => t.name)));
        Assert.Equal((false, 0.25f, "False True False"), (check.GetComponent<UIToggle>().value, slider.GetComponent<UISlider>().value, string.Join(" ", choices.Select(c => c.value))));
        Assert.Empty(changes);

        UICamera.Tap(check.gameObject);
        slider.GetComponent<UISlider>().value = 0.75f;
        UICamera.Tap(choices[2].gameObject);
        Assert.Equal(new object[] { true, 150f, TextAlignment.Right }, changes);
        // The redirect row is reached by its path in the list. Its TargetPanel is the game menu
        // page, so the tap should log a navigation there.
        run.Do("tap " + Menu + "Settings/List/5.Redirect");
        Assert.True(run.Logged("navigate: MainMenuPage -> GameMenuPage"));
    }

    [Fact]
    public void PopUpsSizeFontsAndPictureByTheScreenLayOutTheirButtonsBlockAnEmptyInputAndClose()
    {
        using var run = new GameRun();
        // Both pop-ups are created on the page that is active when the run starts.
        var page = ApplicationBase.NavigationController.ActivPage();
        var image = page.CreateImagePopUp();
        var sprites = new[] { image.YesButton, image.CancelButton, image.LaterButton }.Select(b => b.GetComponent<UISprite>()).ToArray();
        // 1280x800 less 5% of the width on each side leaves 1152x672: the picture is halved to fit, its buttons share its width.
        image.Init(new Texture2D(1152, 1344), 2);
        Assert.Equal((576, 672, 288, 134, false), (image.Message.width, image.Message.height, sprites[1].width, sprites[1].height, sprites[2].gameObject.activeSelf));
        // Mode 1 hides the cancel button and anchors the yes button to the bottom side, while the
        // yes button keeps the 288 width.
        image.Init(new Texture2D(1152, 1344), 1);
        Assert.Equal((288, false, UIAnchor.Side.Bottom), (sprites[0].width, sprites[1].gameObject.activeSelf, sprites[0].GetComponent<UIAnchor>().side));

        var popUp = page.CreatePopUp();
        // 20 points are 5.5% of a landscape screen's height, 4% of a portrait one's.
        Assert.Equal((44, 41), (popUp.Title.fontSize, popUp.Message.fontSize));
        // The title scales linearly from the 20-point base of 44 pixels. 30 points gives 30 / 20 ×
        // 44 = 66.
        popUp.TitleFontSize = 30;
        Assert.Equal(66, popUp.Title.fontSize);
        (Screen.width, Screen.height) = (500, 1000);
        popUp.OkFontSize = 25;
        popUp.Depth = 7;
        Assert.Equal((60, 50, 8), (popUp.Title.fontSize, popUp.OkButtonLable.fontSize, popUp.HeaderPanel.depth));
        float X(GameObject button) => button.GetComponent<UIAnchor>().relativeOffset.x;
        // Relative anchor offsets place two buttons at ±0.24. Three buttons put OK at +0.32,
        // cancel at −0.32 and later at the centre. A single button centres OK and hides cancel.
        popUp.SetButtonsCount(2, false);
        Assert.Equal((-0.24f, 0.24f, false), (X(popUp.OkButton), X(popUp.CancelButton), popUp.LaterButton.activeSelf));
        popUp.SetButtonsCount(3, true);
        Assert.Equal((0.32f, -0.32f, 0f, true), (X(popUp.OkButton), X(popUp.CancelButton), X(popUp.LaterButton), popUp.LaterButton.activeSelf));
        popUp.SetButtonsCount(1, true);
        Assert.Equal((0f, false), (X(popUp.OkButton), popUp.CancelButton.activeSelf));
        int closed = 0, done = 0;
        popUp.ClosedEvent += () => closed++;
        // Close disables the OK collider at once but runs its callback only when the closing
        // finishes. After 0.4 s the callback and ClosedEvent have each fired once, and one pop-up
        // is left in the page's list.
        popUp.Close(() => { done++; UnityEngine.Object.Destroy(popUp.gameObject); });
        Assert.Equal((false, 0), (popUp.OkButton.GetComponent<BoxCollider>().enabled, done));
        run.Do("wait 0.4");
        Assert.Equal((1, 1, 1), (done, closed, page.PopUps.Count));

        var go = Child(run, "InputPopUp", false);
        go.AddComponent<UIPanel>();
        var input = go.AddComponent<InputPopUp>();
        Scene.Fill(input, 0);
        input.PopUpWidget.gameObject.AddComponent<UIStretch>();
        var ok = input.OkButton.AddComponent<BoxCollider>();
        // With BlockOkButtonIfEmpty set, the OK collider stays off while the input is empty. It
        // turns on within a frame once text is typed, and InputText mirrors the field.
        input.BlockOkButtonIfEmpty = true;
        go.SetActive(true);
        run.Do("wait 0.1");
        Assert.False(ok.enabled);
        input.Input.value = "Tom";
        run.Do("wait 0.1");
        Assert.Equal((true, "Tom"), (ok.enabled, input.InputText));
    }

    [Fact]
    public void NotificationsFromJsonShowTheirPopUpAndAnAcceptedOneIsNotShownAgain()
    {
        using var run = new GameRun();
        // Notifications read their stored state through this static field. It is set again after
        // run.Start, whose restart must find the acceptance recorded before.
        NotificationBase.Options = ApplicationBase.Options;
        var page = ApplicationBase.NavigationController.ActivPage();
        const string json = "{'id':'n1','type':'text','data':{'title':'News','text':'','ok_button':{'text':'Open','action':'http://example.com'},'cancel_button':{'text':'No'}}}";
        var text = new TextNotification(Json(json));
        int closed = 0;
        text.PopUpClosed += () => closed++;
        text.Show(page);
        Assert.Equal("News", run.Find(Menu + "TextPopUp/Title").GetComponent<UILabel>().text);
        // The OK button is held for 2.2 seconds rather than tapped. The test expects the
        // acceptance to be logged and the button's action URL to be opened.
        run.Do("hold " + Menu + "TextPopUp/OkButton 2.2", "wait 0.5");
        Assert.True(run.Logged("TextNotification n1 was accepted") && run.Logged("open url: http://example.com"));
        // An accepted notification reports NeedShowLater false.
        Assert.Equal((1, false), (closed, text.NeedShowLater()));

        // The image notification's package and background fields are empty strings, and its
        // background texture is set directly.
        var image = new ImageNotification(Json("{'id':'n2','type':'image','data':{'free_package':'','paid_package':'','background_x':''}}"));
        image.PopUpClosed += () => closed++;
        image.Background = new Texture2D(600, 400);
        image.Show(page);
        run.Do("wait 0.1", "tap " + Menu + "ImagePopUp/CloseButton", "wait 0.5");
        // Image notification events are logged under the id with an "x_" prefix.
        Assert.True(run.Logged("x_n2 was shown") && run.Logged("x_n2 was closed"));
        // Closing without accepting leaves NeedShowLater true.
        Assert.Equal((2, true), (closed, image.NeedShowLater()));
        run.Start();
        NotificationBase.Options = ApplicationBase.Options;
        // A fresh notification with the same id "n1", built after the restart, is still not due,
        // so the acceptance outlived the restart.
        Assert.False(new TextNotification(Json(json)).NeedShowLater());
    }

    [Fact]
    public void SplashScreenWaitsFadesRaisesItsEventsAndRemovesItself()
    {
        using var run = new GameRun();
        var go = Child(run, "Splash", false);
        var panel = go.AddComponent<UIPanel>();
        var splash = go.AddComponent<SplashScreenPage>();
        splash.Background = splash.LoadingTexture = go.AddComponent<UITexture>();
        go.SetActive(true);
        var events = new List<string>();
        splash.StartHideEvent += () => events.Add("start");
        splash.FinishHideEvent += () => events.Add("finish");
        // With a 1-second delay, nothing is raised at 0.9 s. By 1.15 s only the start event has
        // fired and the panel is mid-fade. By 1.45 s the finish event has fired and the object is
        // destroyed, which Unity's overloaded == reports as null.
        splash.StartHide(TimeSpan.FromSeconds(1));
        run.Do("wait 0.9");
        Assert.Empty(events);
        run.Do("wait 0.25");
        Assert.Equal(new[] { "start" }, events);
        Assert.InRange(panel.alpha, 0.1f, 0.9f);
        run.Do("wait 0.3");
        Assert.Equal((2, true), (events.Count, go == null));
    }

    [Fact]
    public void ChildLockBannersCountDownBesideTheHeldButtonAndFadeAfterwards()
    {
        using var run = new GameRun();
        var button = Scene.Child(Child(run, "Panel"), "Locked");
        button.transform.parent.gameObject.AddComponent<UIPanel>();
        button.transform.localPosition = new Vector3(300, -200);
        button.AddComponent<UISprite>();
        var lockable = button.AddComponent<UIButtonLockable>();
        lockable.UseChildLock = lockable.ShowBanner = true;
        run.Do("wait 0.1");
        // SendMessage stands in for the press and release that touch input would deliver.
        button.SendMessage("OnPress", true);
        run.Do("wait 0.75");
        var balloon = button.GetComponentInChildren<UIChildLockBannerBalloon>();
        // After 0.75 s of holding, the countdown reads 2 and the button is zoomed to 1.15.
        Assert.Equal(("2", 1.15f), (balloon.Seconds.spriteName, button.transform.localScale.x));
        // Right of centre and below it: the banner hangs upside down from the middle of the button's top edge.
        Assert.True(balloon.transform.localRotation == Quaternion.Euler(0, 0, 180) && balloon.transform.localPosition == new Vector3(0, 50));
        run.Do("wait 0.7");
        // At 1.45 s the countdown reads 1 with the singular suffix.
        Assert.Equal(("1", "singular_suffix"), (balloon.Seconds.spriteName, balloon.Suffix.spriteName));
        button.SendMessage("OnPress", false);
        // After release, the banner goes back to 3 and starts fading. 0.8 s later it is gone and
        // the button is back at scale 1.
        run.Do("wait 2.1");
        Assert.True(balloon.Seconds.spriteName == "3" && balloon.GetComponent<UIPanel>().alpha < 0.99f);
        run.Do("wait 0.8");
        Assert.True(balloon == null && button.transform.localScale.x == 1);
        // Pressed again while it zooms out, and started again while counting: one countdown runs, and the button gets its own scale back.
        button.SendMessage("OnPress", true);
        run.Do("wait 0.5");
        button.SendMessage("OnPress", false);
        run.Do("wait 0.05");
        button.SendMessage("OnPress", true);
        run.Do("wait 0.75");
        balloon = button.GetComponentInChildren<UIChildLockBannerBalloon>();
        // The button is still held when Restart is called. The assertions expect the banner to
        // read 3 after 2.2 s and to be gone, with the scale restored, 3 s later.
        balloon.Restart(lockable);
        run.Do("wait 2.2");
        Assert.Equal("3", balloon.Seconds.spriteName);
        run.Do("wait 3");
        Assert.True(balloon == null && button.transform.localScale.x == 1);
        // Held while another button is pressed: the banner moves there, and the first button gets its own scale back.
        var other = Scene.Child(button.transform.parent.gameObject, "Other");
        other.AddComponent<UISprite>();
        var otherLockable = other.AddComponent<UIButtonLockable>();
        otherLockable.UseChildLock = otherLockable.ShowBanner = true;
        run.Do("wait 0.1");
        button.SendMessage("OnPress", true);
        run.Do("wait 0.3");
        other.SendMessage("OnPress", true);
        button.SendMessage("OnPress", false);
        other.SendMessage("OnPress", false);
        // Both presses and releases happen within one frame. After 4 s neither button is left
        // zoomed.
        run.Do("wait 4");
        Assert.Equal((1f, 1f), (button.transform.localScale.x, other.transform.localScale.x));

        var header = Scene.Prefab<UIChildLockBannerHeader>("HeaderBanner");
        header.gameObject.AddComponent<UIPanel>();
        header.gameObject.AddComponent<UIAnchor>();
        header.ContentPanel = Scene.Child(header.gameObject, "Content").AddComponent<UIPanel>();
        header.BackgroundWidget = header.gameObject.AddComponent<UISprite>();
        // Once a header prefab is set on the application, holding the locked button shows that
        // banner at the scene root. It is anchored to the button's panel and disappears 1.6 s
        // later.
        ApplicationBase.Current.ChildLockBannerPrefab = header.gameObject;
        run.Do("hold " + Menu + "Panel/Locked 2.2");
        var shown = run.Find("Scene/HeaderBanner");
        Assert.Equal(button.transform.parent.gameObject, shown.GetComponent<UIAnchor>().container);
        run.Do("wait 1.6");
        Assert.True(shown == null);
    }

    [Fact]
    public void CatalogueGivesEmptyIdsAndListsForWhatItLacksAndThePromotionSkipsAppsWithoutAStoreRecord()
    {
        using var run = new GameRun();
        try
        {
            // An id with no catalogue record gives an empty string, not an exception.
            Assert.Equal("", AppData.GetFullVersionId("missing"));
            var apps = AppData.GetAllApps();
            var current = apps.Find(a => a.ShortName == "readingGames").DefaultData;
            (current.RelatedApps, current.OtherApps) = (new List<string> { "allInOne", "sightWords" }, null);
            // The all-in-one pack has neither a default icon and name nor a free build.
            var pack = apps.Find(a => a.ShortName == "allInOne").DefaultData;
            (pack.Icon, pack.Name) = (null, null);
            // Of the two related apps, only the one whose default icon and name are still set is
            // listed.
            Assert.Equal(new[] { "Sight Words" }, AppData.GetRelatedApps().Select(a => a.Name));
            Assert.Empty(AppData.GetOtherApps());

            // An id with no record is put first in the promotions. The Escape key is expected to
            // show the next app's picture in the image pop-up.
            ApplicationBase.Current.Promos.Insert(0, "missing");
            run.Do("key Escape");
            Assert.Equal("sightWords", run.Find(Menu + "ImagePopUp/Message").GetComponent<UITexture>().mainTexture.name);
        }
        finally
        {
            // Runs even when an assertion fails, emptying the list GetAllApps returns after the
            // records in it were edited.
            AppData.GetAllApps().Clear();
        }
    }

    [Fact]
    public void AllInOnePopUpOpensOnThePageLeftAfterBuying()
    {
        using var run = new GameRun();
        // The flag is set before navigating, and buying happens while the game menu page is
        // active. Single then demands that page hold exactly one pop-up, named AllInOnePopUp.
        ApplicationBase.Current.ShowGetFullVersionAllInOnePopup = true;
        ApplicationBase.NavigationController.NavitageTo(Scene.Get<Assets.Scripts.Pages.GameMenuPage>());
        run.Do("wait 1");
        ApplicationBase.Current.FullVersionHelper.Buy();
        run.Do("wait 0.1");
        Assert.Equal("AllInOnePopUp", ApplicationBase.NavigationController.ActivPage().PopUps.Single().name);
    }

    [Fact]
    public void StripForgetsTheItemsItRemoves()
    {
        using var run = new GameRun();
        // The play button and a 6-second wait bring the run to the toy selection page, whose strip
        // is used below.
        run.Do("tap " + Menu + "PlayButton", "wait 6");
        var strip = Scene.Get<Assets.Scripts.Pages.RewardsSelectToyPage>().StripManager;
        strip.RemoveAllItems();
        run.Do("wait 0.1");
        // Redraw after removing every item must leave Items empty and log no exception.
        strip.Redraw();
        Assert.Empty(strip.Items);
        Assert.False(run.Logged("exception"));
    }

    private static T Hint<T>(string name, PlaceholderAnimatorController animations) where T : HandHintBase
    {
        // The hint component sits on a "Hand" child of the prefab root. Tests read the root's
        // position through transform.parent.
        var hand = Scene.Child(Scene.PrefabObject(name), "Hand");
        hand.AddComponent<Animator>().runtimeAnimatorController = animations;
        return hand.AddComponent<T>();
    }

    [Fact]
    public void HintsFromTheFactoryTapDragAndSwipeRepeatHintWaitsForTheirLengthAndHintHandTaps()
    {
        using var run = new GameRun();
        var factory = Child(run, "Hints").AddComponent<HandHintFactory>();
        factory.HintsPrefabs = new List<HandHintBase>
        {
            Hint<TapHandHint>("TapHint", new PlaceholderAnimatorController().On("hand_Appears", "Appeared", 0.3f).On("hand_Taps", "Finished", 0.5f)),
            Hint<DragHandHint>("DragHint", new PlaceholderAnimatorController().On("Press", "Taken", 0.2f).On("Unpress", "VisualUnpressed", 0.1f)),
            Hint<SwipeHandHint>("SwipeHint", new PlaceholderAnimatorController()),
        };
        var tap = factory.CreateHint<TapHandHint>();
        // The tap hint moves to (0.5, 0.5). It is still animating at 0.9 s and has stopped by 1.5
        // s.
        tap.Init(Vector2.zero, new Vector2(0.5f, 0.5f), TimeSpan.FromSeconds(0.5));
        tap.Play();
        run.Do("wait 0.9");
        Assert.True(tap.IsAnimating && tap.transform.parent.position == new Vector3(0.5f, 0.5f));
        run.Do("wait 0.6");
        Assert.False(tap.IsAnimating);

        var box = Child(run, "Box").transform;
        var drag = factory.CreateHint<DragHandHint>();
        // The drag carries box from zero toward (1, 0) with the hand offset by (0.1, 0.1). At 0.6
        // s the box is near x 0.8 with the hand at the offset. By 1.2 s the box is back at zero
        // and Unpressed has fired once.
        drag.Init(Vector2.zero, new Vector2(1, 0), TimeSpan.FromSeconds(0.5), box, true, TimeSpan.FromSeconds(0.2), new Vector2(0.1f, 0.1f));
        int unpressed = 0;
        drag.Unpressed = () => unpressed++;
        drag.Play();
        run.Do("wait 0.6");
        Assert.True(Math.Abs(box.position.x - 0.8f) < 0.05f && drag.transform.parent.position == box.position + new Vector3(0.1f, 0.1f));
        run.Do("wait 0.6");
        Assert.Equal((Vector3.zero, 1), (box.position, unpressed));

        var swipe = factory.CreateHint<SwipeHandHint>();
        // RightToLeft mirrors the hand with an x scale of −1.
        swipe.Init(new Vector2(0.2f, 0), UnityEngine.UI.Scrollbar.Direction.RightToLeft);
        swipe.Play();
        Assert.True(swipe.transform.localScale == new Vector3(-1, 1, 1) && swipe.transform.parent.position == new Vector3(0.2f, 0));

        var shown = new List<double>();
        float start = Time.time;
        // The expected times fit a first hint after 1 s and a second one 2 s after the first
        // hint's 0.5 s ends: 1 + 0.5 + 2 = 3.5. The count of 2 leaves no third within the 8 s
        // waited.
        new RepeatHint(box.gameObject, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), 2, () =>
        {
            // Rounded to one decimal, so frame timing does not break the exact comparison.
            shown.Add(Math.Round(Time.time - start, 1));
            return TimeSpan.FromSeconds(0.5);
        }).Start();
        var hand = Child(run, "HintHand").AddComponent<HintHand>();
        hand.UsualHand = Scene.Child(hand.gameObject, "Usual");
        hand.FingerDownHand = Scene.Child(hand.gameObject, "FingerDown");
        // At 1 s the hand is at the target with the finger-down image. At 2 s the usual image is
        // back. By 8 s the hand is hidden.
        hand.ShowTapHint(Vector3.zero, new Vector3(1, 0));
        run.Do("wait 1");
        Assert.Equal((new Vector3(1, 0), true), (hand.transform.position, hand.FingerDownHand.activeSelf));
        run.Do("wait 1");
        Assert.True(hand.UsualHand.activeSelf && hand.gameObject.activeSelf);
        run.Do("wait 6");
        Assert.False(hand.gameObject.activeSelf);
        Assert.Equal(new[] { 1, 3.5 }, shown);
    }

    [Fact]
    public void ResourcesLoadPicturesOrTheirBytesAndTheLoadersFollowTheirObjects()
    {
        using var run = new GameRun();
        Asset("picture.png.bytes", "\x89PNG" + new string('\0', 15) + "@\0\0\0 "); // 64x32 pixels
        Asset("Scale.json", "{\"scaleCoeff\": \"1.5\"}");
        // Without a path the coefficient is 1. With the JSON path it reads scaleCoeff as 1.5.
        Assert.Equal((1f, 1.5f), (GraphicCoefficient.GetCoefficient(), GraphicCoefficient.GetCoefficient("./Assets/Resources/LibraryTest/Scale.json")));
        Assert.Equal("wall", ResourcesWrapper.Load("Images/wall").name);
        // With LoadBytes set, loading "LibraryTest/picture" is expected to decode
        // picture.png.bytes into a 64×32 texture, both as a texture and as a sprite.
        ApplicationBase.Current.LoadBytes = true;
        var decoded = (Texture2D)ResourcesWrapper.Load("LibraryTest/picture");
        Assert.Equal((64, 32, 64), (decoded.width, decoded.height, ResourcesWrapper.LoadSprite("LibraryTest/picture").texture.width));
        // UnloadAsset destroys the decoded texture, which later compares equal to null.
        ResourcesWrapper.UnloadAsset(decoded);
        ApplicationBase.Current.LoadBytes = false;

        var go = Child(run, "Loaded", false);
        var loader = go.AddComponent<ResourcesLoader>();
        var texture = loader.TargetTexture = go.AddComponent<UITexture>();
        loader.FullPath = "Assets/Resources/Images/Sky/sky.png";
        loader.UpdatePathForLoad();
        var windows = Child(run, "Windows", false).AddComponent<ResourcesLoader>();
        windows.FullPath = @"Assets\Resources/Images/Sky/sky.png"; // a '\' as in the directory name that Windows gives
        windows.UpdatePathForLoad();
        // Both slash styles reduce to the path under Resources without the extension.
        Assert.Equal(("Images/Sky/sky", PathStatus.CorrectPath), (windows.PathForLoading, windows.CurrentPathStatus));
        go.SetActive(true);
        run.Do("wait 0.1");
        Assert.Equal(("sky", true), (texture.mainTexture.name, decoded == null));
        // Deactivating the loader clears the texture it set.
        go.SetActive(false);
        Assert.Null(texture.mainTexture);
        var loader2 = go.AddComponent<ResourcesLoader2>();
        var material = new Material((Shader)null);
        // ResourcesLoader2 assigns floor to the UITexture on go and roof to the material. The
        // unload calls clear both again.
        loader2.TexturesToLoad.Add(new ObjectToLoad { Path = "Images/a/floor.png", ObjectsToLoading = { go } });
        loader2.MaterialsToLoad.Add(new ObjectToLoad { Path = "Images/a/roof.png", ObjectsToLoading = { material } });
        loader2.LoadTextures();
        loader2.LoadMaterials();
        Assert.Equal(("floor", "roof"), (texture.mainTexture.name, material.mainTexture.name));
        loader2.UnloadTextures();
        loader2.UnloadMaterials();
        Assert.True(texture.mainTexture == null && material.mainTexture == null);

        // Smaller than the work area: the background is stretched; between it and the background's size: pixel-perfect.
        var scaler = Child(run, "Scaler", false);
        scaler.AddComponent<SmartScaler>().BackgroundTexture = texture;
        scaler.SetActive(true);
        var stretch = texture.GetComponent<UIStretch>();
        Assert.Equal((true, UIStretch.Style.FillKeepingRatio), (stretch.enabled, stretch.style));
        (Screen.width, Screen.height) = (1920, 1200);
        // Instantiate copies the scaler, and the copy still points at the same background texture.
        // With the larger screen, the copy disables that texture's stretch.
        UnityEngine.Object.Instantiate(scaler);
        Assert.False(stretch.enabled);
    }

    /// <summary>
    /// Records each task call as text, so the order of taps on Next and Prev can be asserted.
    /// </summary>
    private class TaskPage : GamePageBase
    {
        public string Calls = "";
        public override void NextTask() { Calls += "next "; }
        public override void PrevTask() { Calls += "prev "; }
    }

    [Fact]
    public void ImageButtonSwapsSpritesTaskButtonsCallTheirGamePageAndUIListLinesItemsUp()
    {
        using var run = new GameRun();
        var play = Child(run, "Play").AddComponent<UISprite>();
        play.spriteName = "play";
        // The pressed sprite shows while the button is down, and the original name returns on
        // release.
        play.gameObject.AddComponent<UIImageButtonSimple>().PressedSpriteName = "play_pressed";
        var go = Child(run, "TaskPage", false);
        var tasks = go.AddComponent<TaskPage>();
        (tasks.NextButton, tasks.PrevButton) = (Scene.Child(go, "Next"), Scene.Child(go, "Prev"));
        go.SetActive(true);
        var list = Child(run, "List", false);
        // Sorted by name, A (width 50) sits at 0 and B (width 100) follows at 25 + 50 = 75, half
        // of each width apart. C is inactive and stays at 0.
        foreach (var (name, width) in new[] { ("B", 100), ("A", 50), ("C", 80) })
        {
            Scene.Child(list, name).AddComponent<BoxCollider>().size = new Vector3(width, 20);
        }
        list.transform.Find("C").gameObject.SetActive(false);
        var layout = list.AddComponent<UIList>();
        (layout.arrangement, layout.sorted) = (UIList.Arrangement.Horizontal, true);
        list.SetActive(true);
        run.Do("wait 0.1");

        play.SendMessage("OnPress", true);
        Assert.Equal("play_pressed", play.spriteName);
        play.SendMessage("OnPress", false);
        Assert.Equal("play", play.spriteName);
        run.Do("tap " + Menu + "TaskPage/Next", "tap " + Menu + "TaskPage/Next", "tap " + Menu + "TaskPage/Prev");
        Assert.Equal("next next prev ", tasks.Calls);
        // Sorted by name, side by side from the first one's centre; the hidden one keeps its place.
        Assert.Equal(new[] { 0f, 75f, 0f }, new[] { "A", "B", "C" }.Select(n => list.transform.Find(n).localPosition.x));
    }

    [Fact]
    public void RootFilesFollowTheirSpritesSwitchTheLanguageAndTellPointsInsideTheAngle()
    {
        using var run = new GameRun();
        var tape = Child(run, "Tape");
        tape.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/tape1");
        var unitySprite = tape.AddComponent<UI2DSprite>();
        tape.AddComponent<UI2DSpriteAnimation>();
        var change = tape.AddComponent<SpriteChange>();
        (change.SpriteName, change.SpriteId) = ("frame", 3);
        var sprite = tape.AddComponent<UISprite>();
        tape.AddComponent<UI2DSpriteAnimation2>();
        Asset("English.txt", "");
        Asset("French.txt", "");
        var localization = Child(run, "Localization").AddComponent<Localization>();
        // Two empty text assets are enough to name the languages. LanguageSelection lists them in
        // the popup and selects the current one.
        localization.languages = new[] { Resources.Load<TextAsset>("LibraryTest/English"), Resources.Load<TextAsset>("LibraryTest/French") };
        localization.currentLanguage = "French";
        var languages = Child(run, "Languages").AddComponent<UIPopupList>();
        languages.gameObject.AddComponent<LanguageSelection>();
        var angle = Child(run, "Angle").AddComponent<VerticalAngle>();
        (angle.AngleLeft, angle.AngleRight) = (-45, 45);
        run.Do("wait 0.1");

        Assert.Equal(("tape1", "frame3", false), (unitySprite.nextSprite.name, sprite.spriteName, sprite.enabled));
        Assert.Equal(("English,French", "French"), (string.Join(",", languages.items), languages.value));
        // Choosing a language in the popup switches the localization's current language.
        languages.value = "English";
        Assert.Equal("English", localization.currentLanguage);
        // Measured from the origin, straight up lies within the ±45° sides. (±1, 0.5) lie about
        // 63° from vertical (atan of 1 / 0.5) and fall outside.
        Assert.True(angle.ContainsPoint(new Vector2(0, 1)));
        Assert.False(angle.ContainsPoint(new Vector2(1, 0.5f)) || angle.ContainsPoint(new Vector2(-1, 0.5f)));
    }
}
