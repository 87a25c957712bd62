/*
 * Builds minimal UI hierarchies by hand and sends Unity messages with SendMessage to run the menu
 * code. The tests then check how each menu looks with the mod on and off. Part places a named
 * component under a parent without changing its local layout. Each test calls Host.Play first to
 * choose whether the mod is on.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static T Part<T>(Transform parent, string name) where T : Component
    {
        var part = Host.Make<T>(name);
        part.transform.SetParent(parent, false);
        return part;
    }

    /// <summary>
    /// Builds a Canvas holding an OptionsMenuToManager, with a child menu that contains a Title
    /// image, runs Start, and returns the child menu.
    /// </summary>
    static Transform TitleMenu(string menuName)
    {
        Transform menu = Host.Make<OptionsMenuToManager>("Canvas").transform;
        Part<Image>(Part<RectTransform>(menu, menuName).transform, "Title");
        menu.SendMessage("Start");
        return menu.Find(menuName);
    }

    [Fact]
    public void TheMainMenuTitleShowsTheModsPictureOnlyWithTheModOn()
    {
        Host.Play();
        Transform title = TitleMenu("Main Menu (1)");
        // With the mod on, the original title is hidden and a second image showing the mainmenu
        // sprite is added next to it.
        Assert.False(title.GetChild(0).gameObject.activeSelf);
        Assert.Equal(2, title.childCount);
        Assert.Equal("mainmenu", title.GetChild(1).GetComponent<Image>().sprite.name);

        // A menu named plain "Main Menu" gets no extra image; only "Main Menu (1)" is changed.
        Assert.Equal(1, TitleMenu("Main Menu").childCount);
        Host.Play(null);
        title = TitleMenu("Main Menu (1)");
        // With the mod off, no image is added and the original title stays visible.
        Assert.Equal(1, title.childCount);
        Assert.True(title.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TheSaveSlotMenuGetsOnePlyScRowThatActsOnItsSlot()
    {
        Host.Play(null);
        GameProgressSaver.baseSavePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var menu = Host.Make<SaveSlotMenu>("Save Slots");
        SlotRowPanel row = Part<SlotRowPanel>(menu.transform, "Row");
        row.slotNumberLabel = Part<TextMeshProUGUI>(row.transform, "Number");
        row.stateLabel = Part<TextMeshProUGUI>(row.transform, "State");
        row.selectButton = Part<Button>(row.transform, "Select");
        row.deleteButton = Part<Button>(row.transform, "Delete");
        // The template row starts inactive, as a row to be copied.
        row.gameObject.SetActive(false);
        menu.templateRow = row;

        // Enabling the menu twice checks that the PLY-SC row is added only once: six rows in
        // total, and Single finds exactly one.
        menu.SendMessage("OnEnable");
        menu.SendMessage("OnEnable");
        SlotRowPanel plysc = menu.slots.Single(s => s.slotNumberLabel.text == "Slot PLY-SC");
        Assert.Equal(6, menu.slots.Length);
        Assert.Equal(888139043, plysc.slotIndex);
        Assert.Equal(Color.yellow, plysc.slotNumberLabel.color);
        // The temporary save path holds nothing, so the slot reads EMPTY.
        Assert.Equal("EMPTY", plysc.stateLabel.text);

        // Selecting the row makes its slot index the current slot.
        plysc.selectButton.onClick.Invoke();
        Assert.Equal(888139043, GameProgressSaver.currentSlot);
        Directory.CreateDirectory(GameProgressSaver.SavePath);
        // Deleting removes that slot's save folder.
        plysc.deleteButton.onClick.Invoke();
        Assert.False(Directory.Exists(GameProgressSaver.SavePath));
        // Clicking slot 0's select button here leaves the PLY-SC slot current.
        menu.slots[0].selectButton.onClick.Invoke();
        Assert.Equal(888139043, GameProgressSaver.currentSlot);
    }

    [Fact]
    public void TheTutorialsSecondPageTakesTheBundlesText()
    {
        // Each case is a level, a page name, and whether the text should change: only Page 2 in
        // the Tutorial takes the bundle's text.
        foreach (var (level, page, changed) in new[] { ("Tutorial", "Page 2", true), ("Tutorial", "Page 3", false), ("Level 0-1", "Page 2", false) })
        {
            Host.Play(level);
            var intro = Host.Make<IntroText>(page);
            intro.fullString = "original";
            intro.SendMessage("Start");
            Assert.Equal(changed, intro.fullString != "original");
        }
    }
}
