/*
 * Base class for entity components: the constructor stores the parent entity and calls Initialize,
 * which hands the component to that parent's AddComponent. LoadContent, UnloadContent, Update and
 * Draw are empty hooks for subclasses to override.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using MinimizeEngine.Entities;
#endregion

namespace MinimizeEngine.Components
{
    public abstract class MEBaseComponent
    {
        protected MEBaseEntity mParentEntity;

        public MEBaseEntity Parent
        {
            get { return this.mParentEntity; }
        }

        public MEBaseComponent(MEBaseEntity parent)
        {
            this.mParentEntity = parent;
            // Initialize is virtual and runs here, before any derived constructor body, so an
            // override sees derived fields still unset.
            Initialize();
        }

        public virtual void Initialize()
        {
            mParentEntity.AddComponent(this);
        }

        public virtual void LoadContent()
        {

        }

        public virtual void UnloadContent()
        {

        }

        public virtual void Update(GameTime gameTime)
        {

        }

        public virtual void Draw()
        {

        }
    }
}
