/*
 * Draws one coloured line segment for its parent entity. The constructor uploads the two endpoints
 * to a vertex buffer and builds an unlit BasicEffect. Update rebuilds the world matrix from the
 * parent's rotation and position each frame. Draw combines that matrix with the active camera's
 * view and projection and issues a single line primitive, so an active camera must exist before
 * Draw runs.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Entities;
using MinimizeEngine.Managers;
#endregion

namespace MinimizeEngine.Components.Render
{
    public class MELineRenderComponent : MEBaseComponent
    {
        private VertexPositionColor[] mVertices;

        private VertexBuffer mVertexBuffer;

        private VertexDeclaration mVertexDeclaration;

        private BasicEffect mBasicEffect = null;

        private Matrix mScaleMatrix;

        private Matrix mWorldTransformMatrix;

        public MELineRenderComponent(MEBaseEntity parent, Vector3 start, Vector3 end, Color color)
            : base (parent)
        {
            // Two vertices make exactly one LineList primitive; both ends share the colour, so the
            // line is drawn in a single colour.
            mVertices = new VertexPositionColor[2];
            mVertices[0] = new VertexPositionColor(start, color);
            mVertices[1] = new VertexPositionColor(end, color);

            mVertexBuffer = new VertexBuffer(MinimizeEngine.DeviceManager.GraphicsDevice, VertexPositionColor.SizeInBytes * mVertices.Length, BufferUsage.None);
            mVertexBuffer.SetData(mVertices);
            mVertexDeclaration = new VertexDeclaration(MinimizeEngine.DeviceManager.GraphicsDevice, VertexPositionColor.VertexElements);
            mBasicEffect = new BasicEffect(MinimizeEngine.DeviceManager.GraphicsDevice, null);
            // The vertices carry no normals, so they are drawn unlit in their own colour.
            mBasicEffect.LightingEnabled = false;

            // Scale is captured once here, while Update re-reads only the parent's rotation and
            // position.
            mScaleMatrix = Matrix.CreateScale(this.Parent.Scale);
            // Row-vector order: scale, then rotate about the entity's origin, then move to its
            // position.
            mWorldTransformMatrix = mScaleMatrix * this.Parent.Rotation * Matrix.CreateTranslation(this.Parent.Position);
        }

        public override void Update(GameTime gameTime)
        {
            mWorldTransformMatrix = mScaleMatrix * this.Parent.Rotation * Matrix.CreateTranslation(this.Parent.Position);
        }

        public override void Draw()
        {
            mBasicEffect.World = mWorldTransformMatrix;
            mBasicEffect.View = MECameraManager.mActiveCamera.Parent.View;
            mBasicEffect.Projection = MECameraManager.mActiveCamera.Parent.Projection;
            mBasicEffect.VertexColorEnabled = true;

            mBasicEffect.Begin();
            foreach (EffectPass pass in mBasicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();

                MinimizeEngine.DeviceManager.GraphicsDevice.VertexDeclaration = mVertexDeclaration;
                // Stream 0 reads from the start of the buffer with a stride of one vertex.
                MinimizeEngine.DeviceManager.GraphicsDevice.Vertices[0].SetSource(mVertexBuffer, 0, VertexPositionColor.SizeInBytes);
                // From vertex 0, one primitive: the line joining vertices 0 and 1.
                MinimizeEngine.DeviceManager.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, 1);

                pass.End();
            }
            mBasicEffect.End();
        }
    }
}
