/*
 * Holds the scene in static state: a root entity, an ID-keyed dictionary of all entities and a
 * flat list of all components, all created by the constructor, which must therefore run before any
 * entity or component is added. Update and Draw call into only the root's direct children.
 * UpdateTrianglePicking casts the active camera's mouse ray against every model and grid-section
 * component and records one picked entity, which the game's update loop reads through
 * PickedEntity.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Collision;
using MinimizeEngine.Components;
using MinimizeEngine.Entities;
using MinimizeEngine.Components.Render.Grid_System;
using System.Windows.Forms;
using MinimizeEngine.Components.Render;
#endregion

namespace MinimizeEngine.Managers
{
    public sealed class MESceneGraphManager : GameComponent
    {
        /// <summary>
        /// AddEntity attaches every entity whose IsRootEntity is false directly beneath this one.
        /// </summary>
        private static MEBaseEntity mRootEntity;

        /// <summary>
        /// Keyed by entity ID; Dictionary.Add throws ArgumentException on a duplicate ID, so IDs
        /// must be unique.
        /// </summary>
        private static Dictionary<long, MEBaseEntity> mMasterEntityList;

        private static List<MEBaseComponent> mMasterComponentList;

        private static MEBaseEntity mPickedEntity;

        private static List<MEBaseEntity> mPickedEntitiesList;

        /// <summary>
        /// Names of model entities whose bounds the last pick ray reported being inside; emptied at
        /// the start of each pick.
        /// </summary>
        private static List<string> mListInsideBoundingSpheres = new List<string>();

        private static bool mPickingEnabled = true;

        private static BasicEffect mTriangleLineEffect;

        private static VertexDeclaration mTriangleVertexDeclaration;

        /// <summary>
        /// Three magenta vertices drawn as one wireframe triangle by DrawPickedTriangle; all start
        /// at the origin.
        /// </summary>
        private static VertexPositionColor[] mPickedTriangle = new VertexPositionColor[]{
                                                                                new VertexPositionColor(Vector3.Zero, Color.Magenta),
                                                                                new VertexPositionColor(Vector3.Zero, Color.Magenta),
                                                                                new VertexPositionColor(Vector3.Zero, Color.Magenta)
                                                                                        };

        public static MEBaseEntity RootEntity
        {
            get { return MESceneGraphManager.mRootEntity; }
        }

        public static bool EnablePicking
        {
            get { return MESceneGraphManager.mPickingEnabled; }
            set { MESceneGraphManager.mPickingEnabled = value; }
        }

        public static void AddEntity(MEBaseEntity entity)
        {
            MasterEntityList.Add(entity.ID, entity);

            // The root entity is registered in the dictionary but not attached as a child of
            // itself.
            if (!entity.IsRootEntity)
            {
                RootEntity.AddChildEntity(entity);
            }
        }

        public static void AddComponent(MEBaseComponent baseComponent)
        {
            MasterComponentList.Add(baseComponent);
        }

        public static List<MEBaseComponent> MasterComponentList
        {
            get { return MESceneGraphManager.mMasterComponentList; }
        }

        public static Dictionary<long, MEBaseEntity> MasterEntityList
        {
            get { return MESceneGraphManager.mMasterEntityList; }
        }

        public static MEBaseEntity FindEntity(long id)
        {
            // Returns the first entity whose ID matches, or null when none does.
            foreach (MEBaseEntity entity in MESceneGraphManager.mMasterEntityList.Values)
            {
                if (entity.ID == id)
                {
                    return entity;
                }
            }

            return null;
        }

        public static MEBaseEntity FindEntity(string uniqueName)     
        {
            // Compares UniqueName with ordinal string equality and returns the first match, or
            // null.
            foreach (MEBaseEntity entity in MESceneGraphManager.mMasterEntityList.Values)
            {
                if (entity.UniqueName == uniqueName)
                {
                    return entity;
                }
            }

            return null;
        }

        public static MEBaseEntity PickedEntity
        {
            get { return MESceneGraphManager.mPickedEntity; }
        }

        public MESceneGraphManager(Game game)
            : base(game)
        {
            // Replacing the static collections discards every entity and component registered
            // before, so a second manager starts from an empty scene.
            MESceneGraphManager.mMasterEntityList = new Dictionary<long, MEBaseEntity>();
            MESceneGraphManager.mMasterComponentList = new List<MEBaseComponent>();
            MESceneGraphManager.mPickedEntitiesList = new List<MEBaseEntity>();

            MESceneGraphManager.mRootEntity = new MEBaseEntity("RootEntity", Vector3.Zero, Matrix.Identity, true);
        }

        /// <summary>
        /// Requires the graphics device to exist; the game calls this from its own LoadContent.
        /// </summary>
        public static void LoadContent()
        {
            mTriangleLineEffect = new BasicEffect(MinimizeEngine.DeviceManager.GraphicsDevice, null);
            mTriangleLineEffect.VertexColorEnabled = true;

            mTriangleVertexDeclaration = new VertexDeclaration(MinimizeEngine.DeviceManager.GraphicsDevice, VertexPositionColor.VertexElements);
        }

        public static void UnloadContent()
        {

        }

        public override void Update(GameTime gameTime)
        {
            // Only the root's direct children are updated here; the root itself is not.
            foreach (MEBaseEntity entity in RootEntity.Children)
            {
                entity.Update(gameTime);
            }
        }

        public static void UpdateTrianglePicking()
        {
            mPickedEntitiesList.Clear();
            Ray cameraRay = MECameraManager.mActiveCamera.CreateMouseRay();
            mListInsideBoundingSpheres.Clear();

            mPickedEntity = null;
            // Nearest model hit distance so far; starting at float.MaxValue lets the first model
            // hit always win.
            float distance = float.MaxValue;
            float? possibleDist = float.MaxValue;
            bool isInsideBounds;
            Vector3 vert1, vert2, vert3;
            vert1 = vert2 = vert3 = Vector3.Zero;

            foreach(MEBaseComponent baseComponent in MESceneGraphManager.MasterComponentList)
            {
                if (baseComponent is MERenderComponent)
                {
                    // A null result means no hit and is skipped below; a value is the ray distance
                    // compared against the nearest so far.
                    possibleDist = MECollisionFunctions.RayIntersectsModel(cameraRay,
                                                                    (MERenderComponent)baseComponent,
                                                                    out isInsideBounds,
                                                                    out vert1,
                                                                    out vert2,
                                                                    out vert3);

                    if(isInsideBounds)
                        mListInsideBoundingSpheres.Add(baseComponent.Parent.Name);

                    if (possibleDist.HasValue)
                    {
                        // A nearer model hit is pushed to the front, so index 0 holds the closest
                        // model. Example: hits at 12 then 5 give [entity at 5, entity at 12]; a
                        // later hit at 8 is not inserted because 8 is not below 5.
                        if (possibleDist < distance)
                        {
                            distance = (float)possibleDist;

                            mPickedEntitiesList.Insert(0, baseComponent.Parent);
                        }
                    }

                    // Clears the outline flags on every model tested; the winner's flags are set
                    // again after the loop.
                    baseComponent.Parent.DrawBoundingSphere = false;
                    baseComponent.Parent.DrawBoundingBox = false;
                }

                else if (baseComponent is MEGridSectionRenderComponent)
                {
                    BoundingBox box = baseComponent.Parent.BoundingBox;
                    // BoundingBox.Intersects(Ray) returns the distance along the ray, or null when
                    // the ray misses the box.
                    possibleDist = box.Intersects(cameraRay);
                    baseComponent.Parent.DrawBoundingBox = false;

                    if (possibleDist.HasValue)
                    {
                        // Grid sections are appended with no distance comparison, so any model
                        // hit, inserted at the front, takes priority; with no model hit, the first
                        // grid section hit in component order is picked.
                        mPickedEntitiesList.Add(baseComponent.Parent);
                    }
                }
            }

            // Only the chosen entity gets its bounds drawn; model spheres and every box were cleared
            // in the loop.
            if (mPickedEntitiesList.Count > 0)
            {
                mPickedEntity = mPickedEntitiesList[0];
                mPickedEntity.DrawBoundingBox = true;
                mPickedEntity.DrawBoundingSphere = true;
            }
            else
            {
                mPickedEntity = null;
            }
        }

        public static void Draw()
        {
            // As in Update, only the root's direct children are drawn.
            foreach (MEBaseEntity entity in RootEntity.Children)
            {
                entity.Draw();
            }
        }

        private static void DrawPickedTriangle()
        {
            if (mPickedEntity != null)
            {
                GraphicsDevice device = MinimizeEngine.DeviceManager.GraphicsDevice;
                // Switches to wireframe with no culling and no depth test so the outline shows
                // through geometry; afterwards it sets solid fill, counter-clockwise culling and
                // depth testing, whatever the state was before.
                RenderState renderState = device.RenderState;
                renderState.FillMode = FillMode.WireFrame;
                renderState.CullMode = CullMode.None;
                renderState.DepthBufferEnable = false;

                // World is left at the effect's default identity, so the triangle vertices are
                // treated as world coordinates.
                mTriangleLineEffect.Projection = MECameraManager.mActiveCamera.Parent.Projection;
                mTriangleLineEffect.View = MECameraManager.mActiveCamera.Parent.View;

                mTriangleLineEffect.Begin();
                mTriangleLineEffect.CurrentTechnique.Passes[0].Begin();

                device.VertexDeclaration = mTriangleVertexDeclaration;
                // One triangle from the three vertices starting at index 0.
                device.DrawUserPrimitives(PrimitiveType.TriangleList, mPickedTriangle, 0, 1);
                mTriangleLineEffect.CurrentTechnique.Passes[0].End();
                mTriangleLineEffect.End();

                renderState.FillMode = FillMode.Solid;
                renderState.CullMode = CullMode.CullCounterClockwiseFace;
                renderState.DepthBufferEnable = true;
            }
        }
    }
}
