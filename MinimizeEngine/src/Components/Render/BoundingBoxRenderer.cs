using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MinimizeEngine.Components.Render
{
    /// <summary>
    /// The effect and vertex array are static and shared by every call.
    /// </summary>
    public static class BoundingBoxRenderer
    {
        // Effect and vertex declaration used for rendering
        private static BasicEffect effect;
        private static VertexDeclaration vertDecl;

        // Vertices for the 8 corners of the box and the line list indices for its 12 edges
        private static VertexPositionColor[] verts = new VertexPositionColor[8];
        /// <summary>
        /// 24 indices in pairs make 12 lines. Corners 0–3 form one face and 4–7 the opposite face,
        /// with corner i joined to i+4. This relies on the order GetCorners returns.
        /// </summary>
        private static int[] indices ={
                                  0, 1, 1, 2, 2, 3, 3, 0, //back face
                                  0, 4, 1, 5, 2, 6, 3, 7, //sides
                                    4, 5, 5, 6, 6, 7, 7, 4  //front face
				                    };
        /// <summary>
        /// Function to render the bounding box on screen as lines.
        /// </summary>
        /// <param name="box">Bounding box to draw.</param>
        /// <param name="graphicsDevice">Graphics device to render on.</param>
        /// <param name="view">View Matrix</param>
        /// <param name="projection">Projection Matrix</param>
        /// <param name="color">Colour of the box</param>
        public static void Render(BoundingBox box, GraphicsDevice graphicsDevice, Matrix view, Matrix projection, Color color)
        {
            // Create the effect and vertex declaration only once
            if (effect == null)
            {
                // Created with the first device passed in. Later calls reuse it whichever device
                // they pass.
                effect = new BasicEffect(graphicsDevice, null);
                effect.VertexColorEnabled = true;
                effect.LightingEnabled = false;
                vertDecl = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
            }
            
            Vector3[] corners = box.GetCorners();

            // A box has 8 corners, each gets a position and colour
            for (int i = 0; i < 8; i++)
            {
                // The shared array is overwritten on every call.
                verts[i].Position = corners[i];
                verts[i].Color = color;
            }

            graphicsDevice.VertexDeclaration = vertDecl;

            // World stays at BasicEffect's identity default, so the corners are drawn in the
            // coordinates of the box as given.
            effect.View = view;
            effect.Projection = projection;

            // Rendering
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Eight vertices, and indices.Length / 2 = 12 line primitives.
                graphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.LineList, verts, 0, 8, indices, 0, indices.Length/2);
                pass.End();
            }
            effect.End();
        }
    }
}
