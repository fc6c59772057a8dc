using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using I2.Loc;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Dialog;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Tests.Framework;
using TMPro;
using Unity.Entities;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Npcs
{
    /// <summary>
    /// A started game in the HUD as a talk finds it: the default world with the player, the config
    /// scene's UI objects showing the main HUD, and the dialog manager initialized; Dispose takes
    /// them down again.
    /// </summary>
    internal sealed class DialogScope : IDisposable
    {
        private readonly NpcWorld m_world = new NpcWorld();
        private readonly List<GameObject> m_configScene;
        private TextTyper m_typer;
        private int m_printed;
        private int m_read;

        public DialogScope()
        {
            // Lines are voiced for the player's gender.
            NpcWorld.EntityManager.AddComponentData(m_world.Player, new GenderComponent());
            m_configScene = FrameworkScope.ConfigScene(FrameworkScope.LoadConfigScene);
            UI = UIManager.Instance;
            // The test's thread takes the game's main-thread context, so awaits resume on frames.
            TestGame.RunFrames(0);
            Manager = Singleton<DialogExecuteManager>.Instance;
            TestGame.Await(Manager.Init());
            TestGame.Await(UI.SetScreen<MainHUD>());
            EventBus.AddListener<Graph>(DialogEvents.DIALOG_FINISHED_EXECUTION, Finished.Add);
        }

        public UIManager UI { get; }

        public DialogExecuteManager Manager { get; }

        public Entity Player => m_world.Player;

        /// <summary>
        /// The graphs whose execution ended, in order.
        /// </summary>
        public List<Graph> Finished { get; } = new List<Graph>();

        public DialogUI Dialog => UI.CurrentScreen as DialogUI;

        private object Box => TestGame.Get(Dialog, "m_dialogBox");

        /// <summary>
        /// The dialog screen's name and next line, once the line has printed.
        /// </summary>
        public string Line()
        {
            FrameworkScope.RunUntil(() =>
            {
                if (Dialog != null && TestGame.Get(Box, "m_dialogText") is TextTyper typer && m_typer != typer)
                {
                    m_typer = typer;
                    typer.PrintCompleted.AddListener(() => m_printed++);
                }
                return m_printed > m_read;
            });
            m_read++;
            return ((TMP_Text)TestGame.Get(Box, "m_name")).text + ": " + m_typer.TextComponent.text;
        }

        /// <summary>
        /// The answers offered for the current line.
        /// </summary>
        public List<string> Answers()
        {
            var list = (ListView)TestGame.Get(Box, "m_answerList");
            FrameworkScope.RunUntil(() => list.Count > 0);
            var answers = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                answers.Add(((TMP_Text)TestGame.Get(list[i], "m_text")).text);
            }
            return answers;
        }

        /// <summary>
        /// The player presses "next".
        /// </summary>
        public void Next()
        {
            var cursor = (UIWidget)TestGame.Get(Box, "m_nextDialogCursor");
            var next = (OblelinButton)TestGame.Get(Box, "m_nextButton");
            FrameworkScope.RunUntil(() => cursor.IsShowing && !cursor.Busy);
            // The box may show the cursor a frame before it listens: the player presses until the line goes.
            FrameworkScope.RunUntil(() =>
            {
                next.OnClick.Invoke();
                return Dialog == null || !cursor.IsShowing;
            });
        }

        public void Answer(int index)
        {
            var list = (ListView)TestGame.Get(Box, "m_answerList");
            ((OblelinButton)TestGame.Get(list[index], "m_button")).OnClick.Invoke();
            TestGame.RunFrames(2);
        }

        /// <summary>
        /// A dialog graph running the nodes one after the other.
        /// </summary>
        public static Graph Graph(params ExecutionNode[] nodes)
        {
            var graph = ScriptableObject.CreateInstance<Graph>();
            TestGame.Set(graph, "m_id", ConfigId.CreateNew());
            ExecutionNode next = null;
            for (int i = nodes.Length - 1; i >= 0; i--)
            {
                graph.AddNode(nodes[i]);
                TestGame.Set(nodes[i], nodes[i] is DialogNode ? "m_next" : "m_nextNode", next);
                next = nodes[i];
            }
            TestGame.Set(graph.Nodes[0], "m_next", next);
            return graph;
        }

        /// <summary>
        /// A line of Veronika's on the dialog screen.
        /// </summary>
        public static DialogNode Line(string term) => TestGame.Set(new DialogNode(), "m_dialog", Entry(term));

        public static Wait Wait(float seconds) => TestGame.Set(new Wait(), "m_waitTime", seconds);

        private static DialogEntry Entry(string term)
        {
            object entry = new DialogEntry();
            TestGame.Set(entry, "m_name", (LocalizedString)"Dialog/veronika_name");
            TestGame.Set(entry, "m_dialog", (LocalizedString)term);
            return (DialogEntry)entry;
        }

        public static void RunFor(float seconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                TestGame.RunFrames();
                Thread.Sleep(1);
            }
        }

        public void Dispose()
        {
            TestGame.Await(Manager.Deinit());
            // The dialog screen closes a frame after its talk and hides over frames: the UI goes once it has.
            FrameworkScope.RunUntil(() => !(UI.CurrentScreen is DialogUI) && !UI.IsBusy);
            SingletonReflection.GetDestroyMethod(typeof(DialogExecuteManager)).Invoke(null, null);
            FrameworkScope.Destroy(m_configScene);
            SingletonReflection.GetDestroyMethod(typeof(Oblelin.Game.Storage.InventorySystem)).Invoke(null, null);
            m_world.Dispose();
        }
    }
}
