/*
 * Loads the built Cube model through a ContentManager on a bare service container and checks the
 * Tag that its content processor attached: a dictionary with a bounding box, a bounding sphere and
 * the list of triangle vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MinimizeEngine.Tests
{
    public class ContentTests
    {
        [Fact]
        public void BuiltCubeCarriesTheProcessorsTag()
        {
            Model cube = new ContentManager(new GameServiceContainer()).Load<Model>("Content/Models/Primitives/Cube");
            Dictionary<string, object> tag = (Dictionary<string, object>)cube.Tag;
            BoundingBox box = (BoundingBox)tag["BoundingBox"];
            BoundingSphere sphere = (BoundingSphere)tag["BoundingSphere"];
            Vector3[] vertices = (Vector3[])tag["Vertices"];

            Assert.Equal(new Vector3(-1, -1, -1), box.Min);
            Assert.Equal(new Vector3(1, 1, 1), box.Max);
            // Six faces of two triangles, three vertices each, make 36 vertices, one per triangle
            // corner.
            Assert.Equal(6 * 2 * 3, vertices.Length);
            Assert.All(vertices, v => Assert.True((v - sphere.Center).Length() <= sphere.Radius + 1e-4f));
        }
    }
}
