/*
 * Draws a wireframe sphere as three great circles around its centre, in the XY, XZ and YZ planes,
 * with one LineList draw. The effect and vertex declaration are made on the first call with the
 * device given then, and they are kept for every later call. The one static vertex array is
 * rewritten on each call, so calls must not overlap across threads. World is never set and stays
 * at BasicEffect's identity, so positions are in world space.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MinimizeEngine.Components.Render
{
    /// <summary>
    /// Draws a bounding sphere as three circles, one around each axis, in line lists.
    /// </summary>
    public static class BoundingSphereRenderer
    {
        private const int mCircleSegments = 32;

        private static BasicEffect effect;
        private static VertexDeclaration vertDecl;
        /// <summary>
        /// 32 segments times 3 circles times 2 ends gives 192 vertices.
        /// </summary>
        private static VertexPositionColor[] verts = new VertexPositionColor[mCircleSegments * 3 * 2];

        /// <summary>
        /// Every segment is its own pair of vertices, so the three circles draw in one LineList call.
        /// </summary>
        public static void Render(BoundingSphere sphere, GraphicsDevice graphicsDevice, Matrix view, Matrix projection, Color color)
        {
            if (effect == null)
            {
                effect = new BasicEffect(graphicsDevice, null);
                effect.VertexColorEnabled = true;
                effect.LightingEnabled = false;
                vertDecl = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
            }

            int index = 0;
            for (int circle = 0; circle < 3; circle++)
            {
                for (int i = 0; i < mCircleSegments; i++)
                {
                    for (int end = 0; end < 2; end++)
                    {
                        // Segment i runs from i/32 to (i+1)/32 of a turn, so the last segment ends
                        // at 2π, back on the first vertex, closing the circle.
                        float angle = MathHelper.TwoPi * (i + end) / mCircleSegments;
                        float a = (float)Math.Cos(angle) * sphere.Radius, b = (float)Math.Sin(angle) * sphere.Radius;
                        // Circle 0 lies in XY, 1 in XZ and 2 in YZ.
                        Vector3 offset = circle == 0 ? new Vector3(a, b, 0) : (circle == 1 ? new Vector3(a, 0, b) : new Vector3(0, a, b));
                        verts[index].Position = sphere.Center + offset;
                        verts[index].Color = color;
                        index++;
                    }
                }
            }

            graphicsDevice.VertexDeclaration = vertDecl;
            effect.View = view;
            effect.Projection = projection;
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // 192 vertices make 96 lines.
                graphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, verts, 0, verts.Length / 2);
                pass.End();
            }
            effect.End();
        }
    }
}
