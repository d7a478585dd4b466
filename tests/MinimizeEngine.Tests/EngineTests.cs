/*
 * Runs MinimizeEngine end to end. TestEngine starts an MEEngineManager the way a sample does; the
 * tests then type console commands, set mouse states and step frames. They check the scene graph,
 * the editor form, picking, audio, screen resolution, movement, grids and the texture and audio
 * managers. State is read through static members of MinimizeEngine, such as Console, Form and
 * DeviceManager, and through MESceneGraphManager and MECameraManager. Every test but the
 * ray-triangle one runs through Fresh.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraleVex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MinimizeEngine.Collision;
using MinimizeEngine.Components.Render;
using MinimizeEngine.Entities;
using MinimizeEngine.Entities.Grid_System;
using MinimizeEngine.Managers;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Engine = MinimizeEngine.MinimizeEngine;

namespace MinimizeEngine.Tests
{
    /// <summary>The engine as a sample builds it: MEEngineManager, MEEngineManager.Game, then frames.</summary>
    static class TestEngine
    {
        /// <summary>
        /// The static Game is set before the first frame. After that frame, the console, active
        /// camera and RootEntity the tests use are in place.
        /// </summary>
        public static MEEngineManager Start()
        {
            MEEngineManager game = new MEEngineManager("Test");
            MEEngineManager.Game = game;
            game.RunOneFrame();
            return game;
        }

        /// <summary>
        /// Commands go to the engine's static console, not to one owned by the game passed in.
        /// </summary>
        public static void Run(Game game, string line) { Typist.Run(game, Engine.Console, line); }
        /// <summary>
        /// The console's last shown line; Last throws if nothing is shown.
        /// </summary>
        public static string LastLine { get { return Typist.Lines(Engine.Console).Last(); } }

        /// <summary>
        /// Sets the mouse position and left button, with the wheel at 0 and every other button
        /// released.
        /// </summary>
        public static void Mouse(int x, int y, ButtonState left)
        {
            Microsoft.Xna.Framework.Input.Mouse.SetState(new MouseState(x, y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
        }

        /// <summary>
        /// The MERenderComponent is not kept in a variable: its constructor attaches it to the
        /// cube, and the tests later read it back as ComponentList[0].
        /// </summary>
        public static MEBaseEntity Cube(Vector3 position)
        {
            MEBaseEntity cube = new MEBaseEntity("Cube", position, Matrix.Identity);
            new MERenderComponent(cube, PrimitiveShape.Cube);
            return cube;
        }

        /// <summary>
        /// Allows a difference of up to 0.001 in length, for positions and directions built from
        /// float maths.
        /// </summary>
        public static void AssertClose(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length() < 1e-3f, "expected " + expected + ", got " + actual);
        }
    }

    public class EngineTests
    {
        [Fact]
        public void CreateCommandsPlaceModelsInFrontOfTheCameraOrAtAPoint() { Fresh.Run(CreateCommandsBody); }
        static void CreateCommandsBody()
        {
            MEEngineManager game = TestEngine.Start();
            // The camera entity is the parent of the active camera component.
            MEBaseEntity camera = MECameraManager.mActiveCamera.Parent;
            int before = MESceneGraphManager.RootEntity.Children.Count;

            // createCube puts the new cube 5 units along the camera's forward direction and adds
            // it as the root's last child.
            TestEngine.Run(game, "createCube");
            MEBaseEntity cube = MESceneGraphManager.RootEntity.Children.Last();
            Assert.Equal("Cube", cube.Name);
            TestEngine.AssertClose(camera.Position + camera.Rotation.Forward * 5, cube.Position);
            Model model = Engine.ContentManager.Load<Model>("Content/Models/Primitives/Cube");
            // The entity's bounding sphere radius is the radius stored in the model's Tag.
            Assert.Equal(((BoundingSphere)((Dictionary<string, object>)model.Tag)["BoundingSphere"]).Radius, cube.BoundingSphere.Radius);

            // Three numbers give the position to use instead of the camera offset.
            TestEngine.Run(game, "createSphere 1 2 3");
            Assert.Equal(new Vector3(1, 2, 3), MESceneGraphManager.RootEntity.Children.Last().Position);
            TestEngine.Run(game, "createShip 1 2 3");
            Assert.Equal("Ship", MESceneGraphManager.RootEntity.Children.Last().Name);

            // Four numbers are refused with the command's usage, and nothing is added: three
            // creations succeeded, so the count is before + 3.
            TestEngine.Run(game, "createShip 1 2 3 4");
            Assert.Equal("Command createShip usage: Creates a new Ship by default in front of the Camera. Usage x y z.", TestEngine.LastLine);
            Assert.Equal(before + 3, MESceneGraphManager.RootEntity.Children.Count);
        }

        [Fact]
        public void OpenFormShowsTheSceneGraphAndTheSelectedNodesStats() { Fresh.Run(OpenFormBody); }
        static void OpenFormBody()
        {
            MEEngineManager game = TestEngine.Start();
            MEBaseEntity parent = TestEngine.Cube(new Vector3(1, 2, 3));
            MEBaseEntity child = TestEngine.Cube(Vector3.Zero);
            // child moves under parent, so in the tree it sits one level below parent's node.
            parent.AddChildEntity(child);
            TestEngine.Run(game, "openForm");
            MEForm form = Engine.Form;
            Assert.True(form.Visible);
            TreeView tree = (TreeView)form.Controls.Find("mSceneTree", true)[0];
            TreeNode root = tree.Nodes[0];
            // The root node's text starts with RootEntity-, and other nodes show each entity's
            // UniqueName.
            Assert.StartsWith("RootEntity-", root.Text);
            TreeNode node = root.Nodes.Cast<TreeNode>().Single(n => n.Text == parent.UniqueName);

            // Selecting a node fills the stats boxes from that entity, and the parent box names
            // RootEntity.
            tree.SelectedNode = node;
            Func<string, string> text = name => form.Controls.Find(name, true)[0].Text;
            Assert.Equal("Cube", text("txSceneNodeName"));
            Assert.Equal(new Vector3(1, 2, 3).ToString(), text("txSceneNodePosition"));
            Assert.Equal(parent.BoundingSphere.Radius.ToString(), text("txBoundingSphereRadius"));
            Assert.Equal(parent.BoundingSphere.Center.ToString(), text("txBSC"));
            Assert.Equal("RootEntity", text("txSceneNodeParent"));
            Assert.Equal(child.UniqueName, node.Nodes[0].Text);

            // Closing the form clears Engine.Form, and a later openForm makes a new visible one.
            form.Close();
            Assert.Null(Engine.Form);
            TestEngine.Run(game, "openForm");
            Assert.True(Engine.Form.Visible);
            Engine.Form.Close();
        }

        [Fact]
        public void HoldingTheLeftButtonOverAModelPicksIt() { Fresh.Run(PickBody); }
        static void PickBody()
        {
            MEEngineManager game = TestEngine.Start();
            MEBaseEntity cube = TestEngine.Cube(Vector3.Zero);
            Viewport viewport = Engine.DeviceManager.GraphicsDevice.Viewport;
            // The left button is held for one frame at the middle of the viewport, over the cube
            // at the origin, and then released.
            TestEngine.Mouse(viewport.Width / 2, viewport.Height / 2, ButtonState.Pressed);
            game.RunOneFrame();
            TestEngine.Mouse(viewport.Width / 2, viewport.Height / 2, ButtonState.Released);
            // The pick also turns on the cube's bounding sphere and shows the cube in Engine.Form,
            // which is then open.
            Assert.Same(cube, MESceneGraphManager.PickedEntity);
            Assert.True(cube.DrawBoundingSphere);
            Assert.Equal("Cube", Engine.Form.Controls.Find("txSceneNodeName", true)[0].Text);
            Engine.Form.Close();
        }

        [Fact]
        public void RestartDeviceLanguageAndSongCommands() { Fresh.Run(DeviceLanguageSongBody); }
        static void DeviceLanguageSongBody()
        {
            MEEngineManager game = TestEngine.Start();
            // restartDevice prints nothing, so the console stays empty.
            TestEngine.Run(game, "restartDevice");
            Assert.Empty(Typist.Lines(Engine.Console));
            TestEngine.Run(game, "cvar Language French");
            Assert.Equal("French", Engine.Console.GetCVar("Language").ToString());

            // silence is loaded under that name, and playSong takes it.
            MEAudioManager.LoadSong("silence", "Content/Audio/silence");
            TestEngine.Run(game, "playSong silence");
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            TestEngine.Run(game, "pauseSong");
            Assert.True(MEAudioManager.IsPaused());
            TestEngine.Run(game, "resumeSong");
            Assert.True(MEAudioManager.IsPlaying());
            TestEngine.Run(game, "stopSong");
            Assert.True(MEAudioManager.IsStopped());
            // Without a song name, playSong prints its usage.
            TestEngine.Run(game, "playSong");
            Assert.Equal("Command playSong usage: Play a Song from the Minimize Engine Media Library", TestEngine.LastLine);
        }

        [Fact]
        public void ScreenResolutionChangesOnTheNextDrawAndReprojectsTheCameras() { Fresh.Run(ResolutionBody); }
        static void ResolutionBody()
        {
            MEEngineManager game = TestEngine.Start();
            MEBaseEntity camera = MECameraManager.mActiveCamera.Parent;
            // The change is stored but not applied: the viewport keeps its 1024 width until the
            // next frame.
            Engine.ApplyScreenResChange(1000, 500);
            Assert.Equal(1024, Engine.DeviceManager.GraphicsDevice.Viewport.Width);
            game.RunOneFrame();
            Viewport viewport = Engine.DeviceManager.GraphicsDevice.Viewport;
            Assert.Equal(1000, viewport.Width);
            Assert.Equal(500, viewport.Height);
            // The expected projection uses a 45° field of view, aspect 1000 / 500 = 2, near 0.5
            // and far 100000. M11 and M22 carry the field of view and aspect and are compared to 4
            // places.
            Matrix expected = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 2f, 0.5f, 100000f);
            Assert.Equal(expected.M11, camera.Projection.M11, 4);
            Assert.Equal(expected.M22, camera.Projection.M22, 4);

            // A width and height of zero select the size of the current display mode.
            Engine.ApplyScreenResChange(0, 0);
            game.RunOneFrame();
            Assert.Equal(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, Engine.DeviceManager.GraphicsDevice.Viewport.Width);
            Assert.Equal(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height, Engine.DeviceManager.GraphicsDevice.Viewport.Height);
        }

        [Fact]
        public void RayTriangleHitMissAndParallel()
        {
            // The triangle lies in the z = 0 plane around the origin.
            Vector3 a = new Vector3(-1, -1, 0), b = new Vector3(1, -1, 0), c = new Vector3(0, 1, 0);
            float? result;
            Ray ray = new Ray(new Vector3(0, 0, 5), -Vector3.UnitZ);
            // From z = 5 straight down, the hit is 5 units along the ray.
            MECollisionFunctions.RayIntersectsTriangle(ref ray, ref a, ref b, ref c, out result);
            Assert.Equal(5f, result.Value, 4);
            // At x = 3 the ray passes outside the triangle.
            ray = new Ray(new Vector3(3, 0, 5), -Vector3.UnitZ);
            MECollisionFunctions.RayIntersectsTriangle(ref ray, ref a, ref b, ref c, out result);
            Assert.Null(result);
            // A ray parallel to the plane gets no hit.
            ray = new Ray(new Vector3(0, 0, 5), Vector3.UnitX);
            MECollisionFunctions.RayIntersectsTriangle(ref ray, ref a, ref b, ref c, out result);
            Assert.Null(result);
            // A ray pointing away from the triangle gets no hit, so a crossing behind the ray's
            // start is not reported.
            ray = new Ray(new Vector3(0, 0, 5), Vector3.UnitZ);
            MECollisionFunctions.RayIntersectsTriangle(ref ray, ref a, ref b, ref c, out result);
            Assert.Null(result);
        }

        [Fact]
        public void RayAgainstAModelGoesThroughItsTag() { Fresh.Run(RayModelBody); }
        static void RayModelBody()
        {
            MEEngineManager game = TestEngine.Start();
            // The cube spans -1..1 around its centre, so its faces are at z = -21 and z = -19.
            MEBaseEntity cube = TestEngine.Cube(new Vector3(0, 0, -20));
            game.RunOneFrame();
            MERenderComponent render = (MERenderComponent)cube.ComponentList[0];
            bool inside;
            Vector3 v1, v2, v3;
            Assert.Null(MECollisionFunctions.RayIntersectsModel(new Ray(new Vector3(5, 0, 0), -Vector3.UnitZ), render, out inside, out v1, out v2, out v3));
            Assert.False(inside);
            // The ray at (1.2, 1.2) passes beside the faces yet sets inside to true, while the ray
            // at x = 5 sets it false; a null result alone does not tell the two apart.
            Assert.Null(MECollisionFunctions.RayIntersectsModel(new Ray(new Vector3(1.2f, 1.2f, 0), -Vector3.UnitZ), render, out inside, out v1, out v2, out v3));
            Assert.True(inside);
            // From the origin along -Z, the near face at z = -19 is 19 units away. v1 and v3,
            // corners of the hit triangle, come back at world z = -19.
            float? hit = MECollisionFunctions.RayIntersectsModel(new Ray(Vector3.Zero, -Vector3.UnitZ), render, out inside, out v1, out v2, out v3);
            Assert.Equal(19f, hit.Value, 3);
            Assert.Equal(-19f, v1.Z, 3);
            Assert.Equal(-19f, v3.Z, 3);
        }

        [Fact]
        public void PickingTakesTheNearestModelBeforeAGridSection() { Fresh.Run(PickingRulesBody); }
        static void PickingRulesBody()
        {
            MEEngineManager game = TestEngine.Start();
            MEBaseEntity camera = MECameraManager.mActiveCamera.Parent;
            // A 1 by 1 grid, one 400 by 400 section with no padding, 100 units below the origin.
            MEGridSystem grid = new MEGridSystem("Grid", new Vector3(0, -100, 0), Matrix.Identity, 1, 1, 0, 400, 400, "Content/Textures/GridSectionTexture");
            Viewport viewport = Engine.DeviceManager.GraphicsDevice.Viewport;
            TestEngine.Mouse(viewport.Width / 2, viewport.Height / 2, ButtonState.Released);
            game.RunOneFrame();
            // UpdateTrianglePicking runs after the frame so that the pick uses this frame's mouse
            // position.
            MESceneGraphManager.UpdateTrianglePicking();
            // With no model under the cursor, the grid section is picked and its box is drawn.
            Assert.Same(grid.Children[0], MESceneGraphManager.PickedEntity);
            Assert.True(grid.Children[0].DrawBoundingBox);

            // Both cubes are on the camera's forward line, at 100 and 300 units.
            Vector3 far = camera.Position + camera.Rotation.Forward * 300, near = camera.Position + camera.Rotation.Forward * 100;
            MEBaseEntity farCube = TestEngine.Cube(far), nearCube = TestEngine.Cube(near);
            game.RunOneFrame();
            MESceneGraphManager.UpdateTrianglePicking();
            // The nearer cube wins over both the far cube and the grid section, and the section's
            // box is switched off.
            Assert.Same(nearCube, MESceneGraphManager.PickedEntity);
            Assert.False(farCube.DrawBoundingSphere);
            Assert.False(grid.Children[0].DrawBoundingBox);
            // Once the cube is no longer picked, neither of its bounds stays switched on.
            TestEngine.Mouse(0, 0, ButtonState.Released);
            game.RunOneFrame();
            MESceneGraphManager.UpdateTrianglePicking();
            Assert.False(nearCube.DrawBoundingSphere);
            Assert.False(nearCube.DrawBoundingBox);
        }

        [Fact]
        public void EntitiesRegisterWithTheSceneGraph() { Fresh.Run(SceneGraphBody); }
        static void SceneGraphBody()
        {
            TestEngine.Start();
            MEBaseEntity cube = TestEngine.Cube(Vector3.Zero);
            // A new entity is stored in MasterEntityList under its ID and made a child of
            // RootEntity.
            Assert.Same(cube, MESceneGraphManager.MasterEntityList[cube.ID]);
            Assert.Same(MESceneGraphManager.RootEntity, cube.Parent);
            Assert.Same(cube, MESceneGraphManager.FindEntity(cube.ID));
            // FindEntity also takes the unique name, which is the entity's name, a dash and its
            // ID. An unknown name gives null.
            Assert.Same(cube, MESceneGraphManager.FindEntity("Cube-" + cube.ID));
            Assert.Null(MESceneGraphManager.FindEntity("Nothing-1"));
            Assert.Contains(cube.ComponentList[0], MESceneGraphManager.MasterComponentList);

            // An entity made with isRoot false is not registered, but it updates, draws and takes children.
            MEBaseEntity loose = new MEBaseEntity("Loose", Vector3.Zero, Matrix.Identity, false);
            // Update accepts a null GameTime here.
            loose.Update(null);
            loose.Draw();
            Assert.False(loose.HasGotChildren);
            loose.AddChildEntity(TestEngine.Cube(Vector3.Zero));
            Assert.True(loose.HasGotChildren);
        }

        [Fact]
        public void LookAtMoveStrafeYawAndPitch() { Fresh.Run(MovementBody); }
        static void MovementBody()
        {
            TestEngine.Start();
            MEBaseEntity entity = new MEBaseEntity("Mover", new Vector3(0, 0, 10), Matrix.Identity);
            // From (0,0,10), looking at (10,0,10) turns forward to +X, and looking at the origin
            // turns it to -Z.
            entity.LookAt(new Vector3(10, 0, 10));
            TestEngine.AssertClose(Vector3.UnitX, entity.Rotation.Forward);
            entity.LookAt(Vector3.Zero);
            TestEngine.AssertClose(-Vector3.UnitZ, entity.Rotation.Forward);
            // Move goes along forward: 2 units along -Z take z from 10 to 8.
            entity.Move(2);
            TestEngine.AssertClose(new Vector3(0, 0, 8), entity.Position);
            // Strafe goes to the right of a -Z forward, which is +X, so x becomes 1.
            entity.Strafe(1);
            TestEngine.AssertClose(new Vector3(1, 0, 8), entity.Position);
            // A 90° yaw turns forward from -Z to -X, then a 90° pitch raises it to +Y.
            entity.Yaw(MathHelper.PiOver2);
            TestEngine.AssertClose(-Vector3.UnitX, entity.Rotation.Forward);
            entity.Pitch(MathHelper.PiOver2);
            TestEngine.AssertClose(Vector3.UnitY, entity.Rotation.Forward);
        }

        [Fact]
        public void GridSectionsArePlacedWithPaddingAndGetBoxes() { Fresh.Run(GridBody); }
        static void GridBody()
        {
            MEEngineManager game = TestEngine.Start();
            // Two by two sections, each 10 wide and 20 deep with padding 1, sit 11 apart in x and
            // 21 apart in z, starting from (5,0,0). x varies first across the children, so child 2
            // starts the second z row, and its LocalGridPosition is (1, 0).
            MEGridSystem grid = new MEGridSystem("Grid", new Vector3(5, 0, 0), Matrix.Identity, 2, 2, 1, 10, 20, "Content/Textures/GridSectionTexture");
            Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(16, 0, 0), new Vector3(5, 0, 21), new Vector3(16, 0, 21) },
                         grid.Children.Select(c => c.Position));
            Assert.Equal(new Vector2(1, 0), ((MEGridSection)grid.Children[2]).LocalGridPosition);
            game.RunOneFrame();
            BoundingBox box = grid.Children[3].BoundingBox;
            // Child 3 is at (16,0,21). A half width of 5 in x gives 11..21, a half depth of 10 in
            // z gives 11..31, and y spans -1..1.
            Assert.Equal(new Vector3(11, -1, 11), box.Min);
            Assert.Equal(new Vector3(21, 1, 31), box.Max);
            // The grid's texture is registered under the name Grid_Texture.
            Assert.NotNull(METextureManager.GetTexture2D("Grid_Texture"));
        }

        [Fact]
        public void TextureAndAudioManagersKeepOneEntryPerName() { Fresh.Run(ManagersBody); }
        static void ManagersBody()
        {
            TestEngine.Start();
            // An empty name is not stored, which is why the later lookup of an empty name returns
            // null.
            METextureManager.AddTexture2D("", "Content/Textures/blank");
            METextureManager.AddTexture2D("blank", "Content/Textures/blank");
            Texture2D blank = METextureManager.GetTexture2D("blank");
            // A second add under blank keeps the first texture.
            METextureManager.AddTexture2D("blank", "Content/Textures/GridSectionTexture");
            Assert.Same(blank, METextureManager.GetTexture2D("blank"));
            Assert.Null(METextureManager.GetTexture2D("nothing"));
            Assert.Null(METextureManager.GetTexture2D(""));

            MEAudioManager.LoadSong("silence", "Content/Audio/silence");
            MEAudioManager.PlaySong("silence");
            MEAudioManager.PausePlaying();
            // A song is only started from Stopped, so playing while paused changes nothing.
            MEAudioManager.PlaySong("silence");
            Assert.True(MEAudioManager.IsPaused());
            // Resume after Stop leaves the player stopped.
            MEAudioManager.StopPlaying();
            MEAudioManager.ResumePlaying();
            Assert.True(MEAudioManager.IsStopped());
        }
    }
}
