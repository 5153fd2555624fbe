/*
 * Builds in code the object tree the scene file would hold: a Canvas root with the story menu, the
 * reader with its header and scroll view, and an inactive holder of the prefabs. Components are
 * added first, and their private serialized fields are filled afterwards through Set, by exact
 * name. The links between the menu and the reader go in last. Program prints root and sends clicks
 * to it, so the order of children here is the order of lines and button numbers on screen.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene built in code as the scene file would hold it: the objects, their components and their serialized fields.
/// </summary>
public class Scene {
    /// <summary>
    /// The menu's stories: the asset's name (also its image folder and menu image under Resources and its file under Data/Ink), its name and its authors.
    /// </summary>
    private static readonly string[][] stories = {
        new[] { "Les", "Ztracená v lese", "Jana Nováková" },
        new[] { "Hrad", "Noc na hradě", "Petr Dvořák, Eva Malá" },
    };

    public readonly GameObject root = new GameObject("Canvas");
    public readonly GameSelector menu;
    public readonly InkController reader;
    public readonly Text header;
    public readonly ScrollRect scrollRect;
    public readonly RectTransform content;

    /// <summary>
    /// Every field is set while the root is inactive, as the loader does; then the root is activated and every Awake runs.
    /// </summary>
    public Scene() {
        // Without this, AddComponent on an active object would run Awake at once, before the Set
        // calls below have filled its fields. Children added under the inactive root stay asleep
        // too.
        this.root.SetActive(false);
        this.root.AddComponent<SafeAreaCanvas>();
        this.root.AddComponent<QuitGameOnKeypress>();

        var menuObject = Child(this.root, "GameSelector");
        var menuGroup = menuObject.AddComponent<CanvasGroup>();
        this.menu = menuObject.AddComponent<GameSelector>();
        // Stories become children of the menu in array order, so Les gets the lower button number
        // on screen.
        foreach(var story in stories) {
            var asset = ScriptableObject.CreateInstance<StoryAsset>();
            asset.name = story[0];
            Set(asset, "storyName", story[1]);
            Set(asset, "authors", story[2]);
            Set(asset, "image", Resources.Load<Sprite>("Menu/" + story[0]));
            Set(asset, "inkJsonAsset", new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Data", "Ink", story[0] + ".json"))));
            var storyObject = Child(menuObject, story[0]);
            var selection = storyObject.AddComponent<StorySelectionButton>();
            // The Button sits on the story object itself, so the Name, Authors and Image children
            // print inside that button's numbered line.
            Set(selection, "button", storyObject.AddComponent<Button>());
            Set(selection, "storyAsset", asset);
            Set(selection, "storyName", Child(storyObject, "Name").AddComponent<Text>());
            Set(selection, "authors", Child(storyObject, "Authors").AddComponent<Text>());
            Set(selection, "image", Child(storyObject, "Image").AddComponent<Image>());
        }

        var readerObject = Child(this.root, "InkController");
        var readerGroup = readerObject.AddComponent<CanvasGroup>();
        this.reader = readerObject.AddComponent<InkController>();
        this.header = Child(readerObject, "Header").AddComponent<Text>();
        var scrollObject = Child(readerObject, "Scroll View");
        this.scrollRect = scrollObject.AddComponent<ScrollRect>();
        var contentObject = Child(scrollObject, "Content");
        this.content = (RectTransform)contentObject.transform;
        var paragraph = contentObject.AddComponent<ParagraphRect>();
        Set(paragraph, "parentTransform", scrollObject.transform);
        Set(paragraph, "rectTransform", this.content);

        var prefabs = Child(this.root, "Prefabs");
        // Only the holder is inactive. Instantiate copies each prefab's own activeSelf, which
        // stays true, so a copy placed under active content wakes and shows, while the prefabs
        // themselves never wake, update or print.
        prefabs.SetActive(false);
        var textObject = Child(prefabs, "Text");
        var textPrefab = textObject.AddComponent<InkText>();
        Set(textPrefab, "text", textObject.AddComponent<Text>());
        var buttonObject = Child(prefabs, "Button");
        var buttonPrefab = buttonObject.AddComponent<InkButton>();
        Set(buttonPrefab, "button", buttonObject.AddComponent<Button>());
        buttonObject.AddComponent<HorizontalLayoutGroup>();
        Set(buttonPrefab, "canvasGroup", buttonObject.AddComponent<CanvasGroup>());
        Set(buttonPrefab, "text", Child(buttonObject, "Label").AddComponent<Text>());
        var imageObject = Child(prefabs, "Image");
        var imagePrefab = imageObject.AddComponent<InkImage>();
        Set(imagePrefab, "image", imageObject.AddComponent<Image>());

        // The menu and the reader point at each other, so these links can only be set once both
        // components exist.
        Set(this.menu, "inkController", this.reader);
        Set(this.menu, "canvasGroup", menuGroup);
        Set(this.menu, "inkControllerCanvasGroup", readerGroup);
        Set(this.menu, "currentStoryHeader", this.header);
        Set(this.reader, "content", this.content);
        Set(this.reader, "scrollRect", this.scrollRect);
        Set(this.reader, "gameSelector", this.menu);
        Set(this.reader, "textPrefab", textPrefab);
        Set(this.reader, "buttonPrefab", buttonPrefab);
        Set(this.reader, "imagePrefab", imagePrefab);
        Set(this.reader, "spacePrefab", Child(prefabs, "Space").transform);
        // Wake walks each object's components before its children, so the root's components wake
        // first, then the menu tree, then the reader. Start waits for the first Host.Frame.
        this.root.SetActive(true);
    }

    private static GameObject Child(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// With these flags, GetField finds only non-public fields of the runtime type, not public ones
    /// or a base class's private ones. A wrong name gives null, and SetValue then throws
    /// NullReferenceException.
    /// </summary>
    private static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
