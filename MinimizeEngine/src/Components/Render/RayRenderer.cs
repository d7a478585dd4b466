/*
 * Draws a ray as one world-space line from its position. Like the sphere renderer, it makes its
 * effect and vertex declaration on the first call with that call's device, and it rewrites one
 * static two-vertex array each time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MinimizeEngine.Components.Render
{
    /// <summary>
    /// Draws a ray as one line from its position to length units along its direction.
    /// </summary>
    public static class RayRenderer
    {
        private static BasicEffect effect;
        private static VertexDeclaration vertDecl;
        private static VertexPositionColor[] verts = new VertexPositionColor[2];

        public static void Render(Ray ray, float length, GraphicsDevice graphicsDevice, Matrix view, Matrix projection, Color color)
        {
            if (effect == null)
            {
                effect = new BasicEffect(graphicsDevice, null);
                effect.VertexColorEnabled = true;
                effect.LightingEnabled = false;
                vertDecl = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
            }

            verts[0] = new VertexPositionColor(ray.Position, color);
            // Direction is not normalised, so the line's length is length times the direction's
            // magnitude: direction (0, 2, 0) with length 5 ends 10 units above the position.
            verts[1] = new VertexPositionColor(ray.Position + ray.Direction * length, color);

            graphicsDevice.VertexDeclaration = vertDecl;
            effect.View = view;
            effect.Projection = projection;
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                graphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, verts, 0, 1);
                pass.End();
            }
            effect.End();
        }
    }
}
