/*
 * Drives the game as a player would: each test settles time with Program.Settle, reads the screen
 * as text lines from Host.ScreenText, and clicks buttons by their number in that text. Host is
 * static and shared, so tests run one at a time and Dispose resets its state for the next test.
 */
using System;
using System.Linq;
using Ink.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests of the game, each through the scene as the player builds it, clicking its buttons as a user does.
/// </summary>
public class GameTests : IDisposable {
    private const string EndButton = "[1] Konec příběhu. / Zpět do hlavního menu";
    private readonly Scene scene = new Scene();

    /// <summary>
    /// Restores Host state a test may change, including a 1920×1080 screen whose safe area covers
    /// all of it, which the layout tests start from.
    /// </summary>
    public void Dispose() {
        UnityEngine.Object.Destroy(this.scene.root);
        Host.mouseHeld = Host.quitCalled = false;
        Host.SetScreen(1920, 1080, new Rect(0, 0, 1920, 1080));
    }

    /// <summary>
    /// Each entry is one visible element: buttons read "[n] …", images "&lt;image: …&gt;", greyed
    /// texts "(grey) …".
    /// </summary>
    private string[] Lines() => Host.ScreenText(this.scene.root).Split('\n');

    /// <summary>
    /// Fails the test if no button has that number, then settles so the read screen is final.
    /// </summary>
    private string[] Click(int number) {
        Assert.True(Host.Click(this.scene.root, number));
        Program.Settle();
        return this.Lines();
    }

    [Fact]
    public void MenuButtonsShowTheirStorysNameAuthorsAndImage() {
        Program.Settle();
        Assert.Equal(new[] { "[1] Ztracená v lese | Jana Nováková | <image: Les>", "[2] Noc na hradě | Petr Dvořák, Eva Malá | <image: Hrad>" }, this.Lines());
    }

    [Fact]
    public void StoryButtonWritesHeaderAndFadesMenuOutAndReaderIn() {
        Program.Settle();
        // Host.Click skips settling, so the fades can be sampled 0.25 s in: the menu is part faded
        // while the reader has not begun.
        Host.Click(this.scene.root, 2);
        Program.Settle(0.25f);
        Assert.InRange(this.scene.menu.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
        Assert.Equal(0.0f, this.scene.reader.GetComponent<CanvasGroup>().alpha);
        Program.Settle();
        Assert.Equal("Noc na hradě", this.scene.header.text);
        Assert.False(this.scene.menu.gameObject.activeSelf);
        Assert.Equal(1.0f, this.scene.reader.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void PassageShowsImageBeforeItsLineThenTextsAndChoicesInTurn() {
        Program.Settle();
        Host.Click(this.scene.root, 1);
        // At 0.1 s the first child, the image, shows while the last is still invisible, so
        // elements appear in turn.
        Program.Settle(0.1f);
        Assert.True(this.scene.content.GetChild(0).GetComponent<Image>().color.a > 0.0f);
        Assert.Equal(0.0f, this.scene.content.GetChild(this.scene.content.childCount - 1).GetComponent<CanvasGroup>().alpha);
        Program.Settle();
        Assert.Equal(new[] { "Ztracená v lese", "<image: les>", "Ráno jsi se probudila na kraji lesa.", "Mlha ještě ležela mezi stromy.", "Před tebou se cesta dělí na dvě.", "[1] Jít k potoku", "[2] Jít do hloubi lesa" }, this.Lines());
    }

    [Fact]
    public void ChoiceGreysEarlierTextsKeepsImagesAndReplacesButtons() {
        Program.Settle();
        this.Click(1);
        // The 10 children below are the image, three greyed texts, the new text, the chaloupka
        // image, two texts, a spacer and the end button.
        Assert.Equal(new[] { "Ztracená v lese", "<image: les>", "(grey) Ráno jsi se probudila na kraji lesa.", "(grey) Mlha ještě ležela mezi stromy.", "(grey) Před tebou se cesta dělí na dvě.", "Mezi smrky je šero a ticho.", "<image: chaloupka>", "Nakonec najdeš malou chaloupku.", "Uvnitř hoří oheň a je tu teplo.", EndButton }, this.Click(2));
        // The old spacer is gone too: one new spacer sits before the end button.
        Assert.Equal(10, this.scene.content.childCount);
    }

    [Fact]
    public void EndButtonReturnsToMenuAndNextStoryStartsOnCleanPage() {
        Program.Settle();
        // Captured so the return through the end button can be compared exactly, and the second
        // story then shows nothing left from the first.
        var menu = this.Lines();
        this.Click(1);
        Assert.Equal(EndButton, this.Click(1).Last());
        Assert.Equal(menu, this.Click(1));
        Assert.False(this.scene.reader.gameObject.activeSelf);
        Assert.Equal(1.0f, this.scene.menu.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(new[] { "Noc na hradě", "<image: hrad>", "Stojíš před branou starého hradu.", "Brána je otevřená a na nádvoří je ticho.", "[1] Vejít do věže", "[2] Sejít do sklepa" }, this.Click(2));
    }

    [Fact]
    public void TagWithoutFileLeavesItsImageEmptyAndStoryGoesOn() {
        Program.Settle();
        this.Click(2);
        // "<image: none>" is an image element kept although its tag named no file, and the lines
        // after it still appear.
        Assert.Equal(new[] { "Noc na hradě", "<image: hrad>", "(grey) Stojíš před branou starého hradu.", "(grey) Brána je otevřená a na nádvoří je ticho.", "<image: none>", "Ve věži spí drak.", "Potichu couvneš zpátky.", "Hodiny odbíjejí půlnoc a ty odcházíš domů.", EndButton }, this.Click(1));
    }

    [Fact]
    public void OnCreateStorySubscriberGetsStoryBeforeItsFirstLine() {
        Story created = null;
        var unread = false;
        // True only if the event fires before any line is written, while the story can still
        // continue.
        Action<Story> subscriber = story => {
            created = story;
            unread = story.canContinue && this.scene.content.childCount == 0;
        };
        InkController.OnCreateStory += subscriber;
        try {
            Program.Settle();
            this.Click(1);
        } finally {
            InkController.OnCreateStory -= subscriber;
        }
        Assert.True(unread);
        // Two choices show that the subscriber got the story the reader went on to run.
        Assert.Equal(2, created.currentChoices.Count);
    }

    [Fact]
    public void ScrollEasesToBottomUnlessHeldAndUntilTwoSecondsAfterRelease() {
        Program.Settle();
        this.Click(1);
        // One 1/60 s step eases it from 1.0 to 0.8; it stays there while held and for 1.9 s after
        // release, and moves on by 2.1 s.
        this.scene.scrollRect.verticalNormalizedPosition = 1.0f;
        Program.Settle(1.0f / 60.0f);
        Assert.Equal(0.8f, this.scene.scrollRect.verticalNormalizedPosition, 3);
        Host.mouseHeld = true;
        Program.Settle(0.5f);
        Host.mouseHeld = false;
        Program.Settle(1.9f);
        Assert.Equal(0.8f, this.scene.scrollRect.verticalNormalizedPosition, 3);
        Program.Settle(0.2f);
        Assert.InRange(this.scene.scrollRect.verticalNormalizedPosition, 0.0f, 0.7f);
    }

    [Fact]
    public void EscapeQuits() {
        Host.keyDown = KeyCode.Escape;
        Program.Settle(1.0f / 60.0f);
        Assert.True(Host.quitCalled);
    }

    [Fact]
    public void CanvasFitsSafeAreaAtStartAndAfterScreenSizeChange() {
        var canvas = (RectTransform)this.scene.root.transform;
        // Safe area from y 102, height 2364, on a 2532 tall screen: bottom inset 102, top inset
        // 2532 − 2466 = 66.
        Host.SetScreen(1170, 2532, new Rect(0, 102, 1170, 2364));
        Program.Settle(1.0f / 60.0f);
        Assert.Equal((0, 102, 0, -66), (canvas.offsetMin.x, canvas.offsetMin.y, canvas.offsetMax.x, canvas.offsetMax.y));
        // Right inset is 2532 − (132 + 2268) = 132; top inset is 1170 − (63 + 1107) = 0.
        Host.SetScreen(2532, 1170, new Rect(132, 63, 2268, 1107));
        Program.Settle(1.0f / 60.0f);
        Assert.Equal((132, 63, -132, 0), (canvas.offsetMin.x, canvas.offsetMin.y, canvas.offsetMax.x, canvas.offsetMax.y));
    }

    [Fact]
    public void ParagraphIsAtMost800WideOrItsParentsFullWidth() {
        Program.Settle();
        this.Click(1);
        // On 1920 wide the column stops at 800; on a 600 wide screen it takes the full 600.
        Assert.Equal(800.0f, this.scene.content.rect.width, 3);
        Host.SetScreen(600, 1000, new Rect(0, 0, 600, 1000));
        Program.Settle(1.0f / 60.0f);
        Assert.Equal(600.0f, this.scene.content.rect.width, 3);
    }
}
