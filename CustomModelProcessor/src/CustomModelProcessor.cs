using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace CustomModelProcessor
{
    /// <summary>
    /// The game reads these results from Model.Tag by the exact keys "Vertices", "BoundingSphere"
    /// and "BoundingBox", so renaming a key here means changing the lookup on the game side as
    /// well. Every point is taken in world space through each mesh's AbsoluteTransform, so the
    /// bounds enclose the whole model as posed in the file rather than each mesh at its own origin.
    /// Points are gathered before base.Process runs, straight from the input tree.
    /// </summary>
    [ContentProcessor(DisplayName = "Better Model Processor")]
    //We're extending (deriving) from ModelProcessor- this means that we want to
    //inherit all of its functionality, so we don't have to write any model processing
    //code- we can just run the original ModelProcessor on a model file in the pipeline
    //and do our extra stuff in addition to what it does normally.
    public class CustomModelProcessor : ModelProcessor
    {
        //The list of every transformed vertex position found in the model.
        List<Vector3> vertices = new List<Vector3>();

        //Here, we override the Process method; this means that we're going to write a new one,
        //rather than use the default one that ModelProcessor has.
        //The Process function is the main function of a model processor- it converts a model file 
        //from FBX format and into a compiled XNB file. 
        //This function takes in two parameters: 
        //1. the model data (in NodeContent format see http://msdn.microsoft.com/en-us/library/microsoft.xna.framework.content.pipeline.graphics.nodecontent.aspx 
        //   Model processors always operate on this form of model data)
        //2. a ContentProcessorContext, which gives us a way to compile other XNB files and include them as dependencies
        public override ModelContent Process(NodeContent input, ContentProcessorContext context) 
        {
            //First, we're going to find all the vertices in the model by calling the function we wrote below.
            FindVertices(input);

            //Then, we're going to process the model using the default ModelProcessor's "Process" function,
            //so that we stay consistent with normal models.
                ModelContent toReturn = base.Process(input, context);

                //Now we'll create a dictionary, where we can store both our custom vertex data and the bounding volumes.
                //We won't be able to just set ModelContent.Tag to an array of vertices and a BoundingSphere, because
                //XNA doesn't know about the BoundingSphere class. Asking the XNA content pipeline to store other
                //data types is like saying "I want to draw all my images on this canvas using acrylic paint instead
                //or watercolor"- you have to create something flexible enough for the Pipeline to store in the first place.
                //A dictionary is similar to a dictionary in Python or a hash map.
               Dictionary<string, object> dict = new Dictionary<string, object>();

                //First, set up the tag to be our new dictionary full of stuff
                toReturn.Tag = dict;
                //Now put the three things we care about into the dictionary, so we can extract them later when using
                //Model.Tag
                dict.Add("Vertices", vertices.ToArray()); //convert from a List of points to an array of points and store it
                // The sphere is built from the same point list that is stored under "Vertices", so
                // the two always agree. A position is added once for every index that refers to
                // it, so a corner shared by several triangles shows up several times. Repeated
                // points do not change the sphere or the box. They only make the stored array
                // longer. An input with no mesh geometry leaves the list empty, and both bounds
                // are then computed from no points at all.
                dict.Add("BoundingSphere", BoundingSphere.CreateFromPoints(vertices)); //calculate the bounding sphere based on the points
                // The box is axis-aligned in model world space and holds the smallest and largest
                // value on each axis. For example, the points (-1, 0, 2) and (3, 5, -4) give Min
                // (-1, 0, -4) and Max (3, 5, 2). If the model is rotated at run time, this box has
                // to be rebuilt or transformed, because it is not rotated along with the model.
                dict.Add("BoundingBox", BoundingBox.CreateFromPoints(vertices));

                //now that we've added three things to the dictionary, the Tag variable of the final model output will
                //have the correct info, and we can return the ModelContent.
                //Usually, the ModelContent is the thing responsible for storing the model's mesh, textues, materials, etc.
                //We've just added a bounding sphere, a bounding box and an array of vertex positions as well.
                return toReturn;
        }

        //The function which actually finds all the vertices in the model.
        private void FindVertices(NodeContent node) 
        {
            //First, we cast the Node as mesh, which may be null if the node isn't a mesh
            MeshContent mesh = node as MeshContent;

            //Now we check if the node is actually a mesh.
            //If it's not, we won't do anything here. If it is, we need to find every vertex on the mesh.
            if (mesh != null)
            {
                //We want the vertices to be transformed by the same space the mesh is. 
                //We can store the result of this calculation and reuse it
                Matrix absolute = mesh.AbsoluteTransform;

                //Loop through each geometry "piece" (each GeometryContent is a box, ball, etc).
                //For most simple models, there will only be one geometry piece per mesh.
                foreach (GeometryContent geometry in mesh.Geometry)
                {
                    //Loop through the list of indices specifying indices into the positions array
                    //to look up individual points
                    foreach (int i in geometry.Indices)
                    {
                        //First, look up the position from the positions array and add that point to our list
                        Vector3 position = geometry.Vertices.Positions[i];

                        //Now transform the position by the mesh's transform, which takes into account
                        //if the mesh is scaled, etc
                        position = Vector3.Transform(position, absolute);

                        //Add this transformed point to our list
                        vertices.Add(position);
                    }
                }   
            }

            //We are doing a depth-first search, meaning we're checking every node in the tree for meshes, not just roots.
            //Vertex data wouldn't show up if we only looked at root nodes, as the recursive call would never occur
            //and we'd only loop through the geometry of root nodes.
            foreach (NodeContent child in node.Children)
            {
                //recursively check every node in the tree until we exhaust every node
                FindVertices(child);
            }
        }


    }
}
