using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Components.Render;

namespace MinimizeEngine.Collision
{
    /// <summary>
    /// Contains functions used when checking for collision with other objects.
    /// </summary>
    public static class MECollisionFunctions
    {
        #region Simple Collision / Intersection Methods

        /// <summary>
        /// Rays the intersects.
        /// </summary>
        /// <param name="ray">The ray.</param>
        /// <param name="boundingSphere">The bounding sphere.</param>
        /// <returns></returns>
        public static bool RayIntersects(Ray ray, BoundingSphere boundingSphere)
        {
            // Only the hit matters, not the distance; a ray that starts inside the sphere also
            // counts as a hit.
            float? intersection = boundingSphere.Intersects(ray);

            if (intersection.HasValue)
            {
                // Intersection Found
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rayses the intersect model.
        /// </summary>
        /// <param name="ray">The ray.</param>
        /// <param name="renderComponent">The render component.</param>
        /// <param name="insideBS">if set to <c>true</c> [inside BS].</param>
        /// <param name="v1">The v1.</param>
        /// <param name="v2">The v2.</param>
        /// <param name="v3">The v3.</param>
        /// <returns></returns>
        public static float? RayIntersectsModel(Ray ray, MERenderComponent renderComponent, out bool insideBS, out Vector3 v1, out Vector3 v2, out Vector3 v3)
        {
            v1 = v2 = v3 = Vector3.Zero;

            // No Intersection is possbile if the ray doesn't collide within the bounding sphere
            // Construct a matrix that rotated between the model and the world coords
            Matrix worldToModelRotationMatrix = Matrix.Invert(renderComponent.WorldTransformMatrix);

            // Transform both the ray's world position and direction into the same model space as the mesh we're looking at
            ray.Position = Vector3.Transform(ray.Position, worldToModelRotationMatrix);
            ray.Direction = Vector3.TransformNormal(ray.Direction, worldToModelRotationMatrix);

            // The tag must be a dictionary with "BoundingSphere" and "Vertices" entries; a wrong
            // type throws on the cast, and a missing key throws on lookup.
            Dictionary<string, object> modelTag = (Dictionary<string, object>)renderComponent.Model.Tag;

            if (modelTag == null)
            {
                throw new InvalidOperationException(
                    "Tag Data of the Model has not been set properly.Please make sure that all Models are built using the Custom Model Processor!");
            }

            BoundingSphere modelBoundingSphere = (BoundingSphere)modelTag["BoundingSphere"];

            float? intersection = modelBoundingSphere.Intersects(ray);

            if (!intersection.HasValue)
            {
                insideBS = false;
                return null;
            }
            insideBS = true;

            // We now know the ray is inside the model -- now to perform some accurate tests!
            float? distance = null;
            Vector3[] vertices = (Vector3[])modelTag["Vertices"];

            // The vertices are ordered to be triangle lists, so a simple loop with 3 steps can solve them simply
            for (int i = 0; i < vertices.Length; i += 3)
            {
                float? len;
                RayIntersectsTriangle(ref ray, ref vertices[i], ref vertices[i + 1], ref vertices[i + 2], out len);

                // Did we not collide with the triangle?
                if (!len.HasValue)
                    continue;

                // Have we collided with a closer distance already?
                if (distance.HasValue && len >= distance.Value)
                    continue;

                // Set our vectors to be the world versions of what we received
                distance = len;
                // Only the winning triangle is transformed back to world space; the returned
                // distance stays in model units, so scaling changes its meaning.
                Matrix modelToWorldRotationMatrix = renderComponent.WorldTransformMatrix;

                Vector3.Transform(ref vertices[i], ref modelToWorldRotationMatrix, out v1);
                Vector3.Transform(ref vertices[i + 1], ref modelToWorldRotationMatrix, out v2);
                Vector3.Transform(ref vertices[i + 2], ref modelToWorldRotationMatrix, out v3);
            }
            return distance;
        }

        /// <summary>
        /// Rays the intersects triangle.
        /// </summary>
        /// <param name="ray">The ray.</param>
        /// <param name="v1">The v1.</param>
        /// <param name="v2">The v2.</param>
        /// <param name="v3">The v3.</param>
        /// <param name="result">The result.</param>
        public static void RayIntersectsTriangle(ref Ray ray, ref Vector3 v1, ref Vector3 v2, ref Vector3 v3, out float? result)
        {
            // Compute Normal of Triangle
            Vector3 e1;
            Vector3.Subtract(ref v2, ref v1, out e1);

            Vector3 e2;
            Vector3.Subtract(ref v3, ref v1, out e2);

            Vector3 p;
            Vector3.Cross(ref ray.Direction, ref e2, out p);

            float det;
            Vector3.Dot(ref e1, ref p, out det);

            // If this determinant is close to 0 the ray and triangle are parallel and hence there is no instersection
            if ((det > -float.Epsilon) && (det < float.Epsilon))
            {
                result = null;
                return;
            }
            // Because the division comes after the determinant is known, a negative det still
            // works, so triangles are hit from both sides.
            float invDet = 1.0f / det;

            Vector3 v;
            Vector3.Subtract(ref ray.Position, ref v1, out v);

            float alpha;
            Vector3.Dot(ref v, ref p, out alpha);
            alpha = alpha * invDet;

            if ((alpha < 0.0f) || (alpha > 1.0f))
            {
                result = null;
                return;
            }

            Vector3 q;
            Vector3.Cross(ref v, ref e1, out q);

            float beta;
            Vector3.Dot(ref ray.Direction, ref q, out beta);
            beta *= invDet;

            // alpha + beta above 1 lies outside the edge opposite v1, e.g. 0.6 + 0.5.
            if ((beta < 0.0f) || ((alpha + beta) > 1.0f))
            {
                result = null;
                return;
            }

            float dist;
            Vector3.Dot(ref e2, ref q, out dist);
            dist *= invDet;

            if (dist < 0.0f)
            {
                result = null;
                return;
            }

            result = dist;
        }
        #endregion

        #region Model Operations

        /// <summary>
        /// Gets the model radius.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public static float GetModelRadius(Model model)
        {
            Vector3 centerMean = Vector3.Zero;

            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            // Calculate the center of the model
            foreach (ModelMesh mesh in model.Meshes)
            {
                BoundingSphere boundingSphere = mesh.BoundingSphere;
                Matrix modelSpecificBoneMatrix = boneTransforms[mesh.ParentBone.Index];
                Vector3 centreVector = Vector3.Transform(boundingSphere.Center, modelSpecificBoneMatrix);
                centerMean += centreVector;
            }

            // Normalise!
            centerMean /= model.Meshes.Count;

            float radius = 0.0f;

            // Now Calculate the distances from the mean to the summary per mesh
            foreach (ModelMesh mesh in model.Meshes)
            {
                BoundingSphere boundingSphere = mesh.BoundingSphere;
                Matrix modelSpecificBoneMatrix = boneTransforms[mesh.ParentBone.Index];

                Vector3 localCentre = Vector3.Transform(boundingSphere.Center, modelSpecificBoneMatrix);

                // Uses the length of the bone's forward axis as uniform scale; non-uniform scale
                // on other axes is not considered.
                float scaling = modelSpecificBoneMatrix.Forward.Length();

                // For example, a centre 2 units from the mean with radius 1.5 and scale 2 reaches
                // 2 + 3 = 5.
                float distance = (localCentre - centerMean).Length() + boundingSphere.Radius * scaling;
                radius = Math.Max(radius, distance);
            }

            return radius;
        }
        #endregion
    }
}
