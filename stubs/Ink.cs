// Stand-in for ink's runtime (Ink.Runtime): hands each call on to inkjs's Story (ink.js) running under Jint.
using System;
using System.Collections.Generic;
using System.IO;
using Jint;
using Jint.Native;

namespace Ink.Runtime {
    public class Story {
        private static Engine engine;
        private readonly JsValue story;

        public Story(string json) {
            engine ??= new Engine().Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ink.js")));
            this.story = engine.Construct(engine.Evaluate("inkjs.Story"), json);
        }

        public bool canContinue => this.story.Get("canContinue").AsBoolean();

        public List<string> currentTags {
            get {
                var tags = new List<string>();
                foreach(var tag in this.story.Get("currentTags").AsArray()) {
                    tags.Add(tag.AsString());
                }
                return tags;
            }
        }

        public List<Choice> currentChoices {
            get {
                var choices = new List<Choice>();
                foreach(var choice in this.story.Get("currentChoices").AsArray()) {
                    choices.Add(new Choice { text = choice.Get("text").AsString(), index = (int)choice.Get("index").AsNumber() });
                }
                return choices;
            }
        }

        public string Continue() => this.Call("Continue").AsString();

        public void ChooseChoiceIndex(int choiceIndex) {
            this.Call("ChooseChoiceIndex", choiceIndex);
        }

        private JsValue Call(string method, params JsValue[] arguments) {
            return engine.Invoke(this.story.Get(method), this.story, arguments);
        }
    }

    /// <summary>
    /// Holds only text and index, unlike ink's Choice, which also carries members such as
    /// sourcePath and targetPath.
    /// </summary>
    public class Choice {
        public string text;
        public int index;
    }
}
