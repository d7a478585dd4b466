/*
 * Drives the demo samples through key presses, mouse states and frames. The tests check their
 * screen stacks, scene graph, editor form, camera and exits. Sample replaces a sample's Main
 * without its Run loop. It builds the engine manager, publishes it as MEEngineManager.Game,
 * records Exiting and calls the sample's private static SetupScreens by reflection. It then runs
 * one frame so the first screen is in place. Each test body runs in its own AppDomain through
 * Fresh.Run, because the engine state is static.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Entities;
using MinimizeEngine.Entities.Grid_System;
using MinimizeEngine.Managers;
using MinimizeEngine.Screens;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Engine = MinimizeEngine.MinimizeEngine;

namespace MinimizeEngine.Tests
{
    /// <summary>A sample's Main without its Run: the engine, MEEngineManager.Game and the sample's own first screen.</summary>
    class Sample
    {
        public MEEngineManager Game;
        public bool Exited;

        public Sample(string title, string programType)
        {
            Game = new MEEngineManager(title);
            // Code that reads MEEngineManager.Game gets this instance.
            MEEngineManager.Game = Game;
            Game.Exiting += (s, e) => Exited = true;
            // Type.GetType returns null for an unknown assembly-qualified name, which makes this
            // line throw NullReferenceException.
            Type.GetType(programType).GetMethod("SetupScreens", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Game.RunOneFrame();
        }

        /// <summary>
        /// Type names in GetScreens order; the sample tests take the last one as the newest screen.
        /// </summary>
        public string[] Screens { get { return MEScreenManager.GetScreens().Select(s => s.GetType().Name).ToArray(); } }

        public void Press(Keys key) { Typist.Press(Game, key); }

        /// <summary>Runs frames until the named screen is the only one (at most ten seconds of game time).</summary>
        public void RunUntilOnly(string screen)
        {
            // When the limit is reached, the assertion below fails showing the screens still
            // present.
            for (int i = 0; i < 600 && !(Screens.Length == 1 && Screens[0] == screen); i++)
                Game.RunOneFrame();
            Assert.Equal(new[] { screen }, Screens);
        }
    }

    public class SampleTests
    {
        [Fact]
        public void Sample1MenuWrapsAndLoadsThePlayScreen() { Fresh.Run(Sample1Body); }
        static void Sample1Body()
        {
            Sample sample = new Sample("Sample 1 - Game States", "Sample1_Input.Sample2, Sample1");
            Assert.Equal(new[] { "MainMenuScreen" }, sample.Screens);
            sample.Press(Keys.Down);
            sample.Press(Keys.Down);
            sample.Press(Keys.Enter);
            // Checked straight after Enter, before RunUntilOnly runs further frames.
            Assert.Contains("LoadingScreen", sample.Screens);
            sample.RunUntilOnly("GameScreenTest");
            sample.Press(Keys.Escape);
            Assert.True(sample.Exited);

            // Quit Game in the pause menu ends the game too.
            sample.Exited = false;
            MEScreenManager.AddScreen((MEBaseScreen)Activator.CreateInstance(Type.GetType("MinimizeEngineDemo.Screens.PauseMenuScreen, Sample1"), true), PlayerIndex.One);
            sample.Press(Keys.Down);
            sample.Press(Keys.Enter);
            Assert.True(sample.Exited);
        }

        [Fact]
        public void Sample5LoadsTheSceneGraphAndMovesAndTurnsTheCamera() { Fresh.Run(Sample5Body); }
        static void Sample5Body()
        {
            Sample sample = new Sample("Sample 5 - Scene Graph", "MinimizeEngineDemo.Sample5, Sample5");
            sample.Press(Keys.Enter);
            sample.RunUntilOnly("GameScreenTest");
            // Only the root's direct children with these names, in child order.
            MEBaseEntity[] models = MESceneGraphManager.RootEntity.Children.Where(e => e.Name == "Cube" || e.Name == "Sphere").ToArray();
            Assert.Equal(new[] { "Sphere", "Sphere", "Cube", "Cube" }, models.Select(e => e.Name));
            Assert.Same(models[2], models[3].Parent);
            // The viewer opens before the screen loads its models; selecting the root lists them.
            TreeView tree = (TreeView)Engine.Form.Controls.Find("mSceneTree", true)[0];
            // Selecting the root node makes the tree list its children.
            tree.SelectedNode = tree.Nodes[0];
            Assert.Contains(models[3].UniqueName, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

            // Movement and turning are read from the active camera's parent entity.
            MEBaseEntity camera = MECameraManager.mActiveCamera.Parent;
            Vector3 start = camera.Position;
            sample.Press(Keys.W);
            // Distance covered by one Press: one frame with W held and eight released.
            float slow = (camera.Position - start).Length();
            Assert.True(Vector3.Dot(camera.Position - start, camera.Rotation.Forward) > 0);
            // LeftShift is pressed and released alone, yet the next W is expected to move more
            // than three times as far.
            sample.Press(Keys.LeftShift);
            start = camera.Position;
            sample.Press(Keys.W);
            Assert.True((camera.Position - start).Length() > slow * 3);
            Vector3 forward = camera.Rotation.Forward;
            // Two frames with the middle button held, x moving from 100 to 160 at a fixed y: a
            // 60-pixel horizontal drag.
            foreach (int x in new[] { 100, 160 })
            {
                Mouse.SetState(new MouseState(x, 100, 0, ButtonState.Released, ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released));
                sample.Game.RunOneFrame();
            }
            Assert.NotEqual(forward, camera.Rotation.Forward);
            sample.Press(Keys.Escape);
            Assert.True(sample.Exited);
            Engine.Form.Close();
        }

        [Fact]
        public void Sample6LoadsTheGridAndAClickPicksASection() { Fresh.Run(Sample6Body); }
        static void Sample6Body()
        {
            Sample sample = new Sample("Sample 6 - Grid System", "MinimizeEngineDemo.Sample6, Sample6");
            sample.Press(Keys.Enter);
            sample.RunUntilOnly("GameScreenTest");
            MEBaseEntity grid = MESceneGraphManager.RootEntity.Children.Single(e => e.Name == "GridSystemTest");
            // 900 grid sections are expected under the grid entity.
            Assert.Equal(900, grid.Children.Count);
            Assert.NotNull(METextureManager.GetTexture2D("GridSystemTest_Texture"));

            Viewport viewport = Engine.DeviceManager.GraphicsDevice.Viewport;
            // Left button pressed at the viewport centre for one frame.
            Mouse.SetState(new MouseState(viewport.Width / 2, viewport.Height / 2, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            sample.Game.RunOneFrame();
            Assert.IsType<MEGridSection>(MESceneGraphManager.PickedEntity);
            // The form's name box is expected to show the picked entity's name.
            Assert.Equal(MESceneGraphManager.PickedEntity.Name, Engine.Form.Controls.Find("txSceneNodeName", true)[0].Text);
            Engine.Form.Close();
        }

        [Fact]
        public void Sample7ReachesThePeerToPeerLobby() { Fresh.Run(Sample7Body); }
        static void Sample7Body()
        {
            Sample sample = new Sample("Sample 7 - Networking", "MinimizeEngineDemo.MEDemo, Sample7");
            sample.Press(Keys.Enter);
            Assert.Equal("MEPeerToPeerScreen", sample.Screens.Last());
            // Reaching the lobby leaves exactly one gamer signed in.
            Assert.Equal(1, Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count);
        }
    }
}
