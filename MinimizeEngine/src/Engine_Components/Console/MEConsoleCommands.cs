/*
 * Defines developer-level console commands. Each is a Command subclass that passes its name, help
 * text and UsageLevel.DEV to the base constructor and overrides Invoke to act on the argument
 * list. Invoke returns true when the command ran and false when the arguments don't fit, as with
 * playSong given no song name. The song commands forward to static MEAudioManager calls. The
 * create commands build an MEBaseEntity and give it a render component, placing it either in front
 * of the active camera or at coordinates parsed from the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraleVex;
using MinimizeEngine.Components.Render;
using MinimizeEngine.Components;
using MinimizeEngine.Entities;
using MinimizeEngine.Managers;
using Microsoft.Xna.Framework;

namespace MinimizeEngine.Engine_Components.Console
{
    public class Command_RestartDevice : Command
    {
        public Command_RestartDevice()
            : base("restartDevice", "Restarts the Device (Refreshes Screen Width, etc.)", UsageLevel.DEV)
        {

        }

        /// <summary>
        /// Clears the engine console through MinimizeEngine.Console.Clear, ignores any arguments
        /// and always reports success.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            MinimizeEngine.Console.Clear();
            return true;
        }
    }

    public class Command_OpenForm : Command
    {
        public Command_OpenForm()
            : base("openForm", "Opens Scene Graph Form", UsageLevel.DEV)
        {

        }

        /// <summary>
        /// Hands off to MinimizeEngine.CreateForm and always returns true, whatever arguments were
        /// typed.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            MinimizeEngine.CreateForm();
            return true;
        }
    }

    public class Command_PlaySong : Command
    {
        // For Testing Purposes
        public Command_PlaySong()
            : base("playSong", "Play a Song from the Minimize Engine Media Library", UsageLevel.DEV)
        {
        }

        /// <summary>
        /// The song name is taken from the first argument; without one, the usage is shown.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            // An empty list returns false before args[0] is read, so the index below cannot go out
            // of range; arguments after the first are ignored.
            if (args.Count == 0)
                return false;
            MEAudioManager.PlaySong(args[0]);
            return true;
        }
    }

    public class Command_StopSong : Command
    {
        // For Testing Purposes
        public Command_StopSong()
            : base("stopSong", "Stop the Audio Playback", UsageLevel.DEV)
        {
        }

        public override bool Invoke(List<string> args)
        {
            // Stop, pause and resume each make one static MEAudioManager call with no arguments,
            // so they act on whatever playback that manager currently holds.
            MEAudioManager.StopPlaying();
            return true;
        }
    }

    public class Command_PauseSong : Command
    {
        // For Testing Purposes
        public Command_PauseSong()
            : base("pauseSong", "Pause the currently Playing Song", UsageLevel.DEV)
        {
        }

        public override bool Invoke(List<string> args)
        {
            MEAudioManager.PausePlaying();
            return true;
        }
    }

    public class Command_ResumeSong : Command
    {
        // For Testing Purposes
        public Command_ResumeSong()
            : base("resumeSong", "Resume the currently Paused Song", UsageLevel.DEV)
        {
        }

        public override bool Invoke(List<string> args)
        {
            MEAudioManager.ResumePlaying();
            return true;
        }
    }

    #region Create Models
    public class Command_CreateCube : Command
    {
        public Command_CreateCube()
            : base("createCube", "Creates a new Cube by default in front of the Camera. Usage x y z.", UsageLevel.DEV)
        {

        }

        public override bool Invoke(List<string> args)
        {
            // Any count below three, including one or two numbers, takes the default placement and
            // drops the given values, so "createCube 4 5" still spawns in front of the camera.
            if (args.Count < 3)
            {
                // Spawns five units along the camera parent's forward vector; with the parent at
                // (10, 2, 0) and an identity rotation, Forward is (0, 0, -1), giving (10, 2, -5).
                // The entity's own rotation is always identity.
                MEBaseEntity entity = new MEBaseEntity("Cube",
                    MECameraManager.mActiveCamera.Parent.Position +
                    (MECameraManager.mActiveCamera.Parent.Rotation.Forward * 5),
                    Matrix.Identity);
                // The entity is passed to the render component's constructor, and
                // PrimitiveShape.Cube selects the shape to draw.
                MERenderComponent renderComponent = new MERenderComponent(entity, PrimitiveShape.Cube);
                return true;
            }
            else if (args.Count == 3)
            {
                // Vector3 is a struct, so setting all three fields fully assigns it without a
                // constructor; each field takes Parser.toFloat of the matching argument in x, y, z
                // order.
                Vector3 position;
                position.X = Parser.toFloat(args[0]);
                position.Y = Parser.toFloat(args[1]);
                position.Z = Parser.toFloat(args[2]);

                MEBaseEntity entity = new MEBaseEntity("Cube",
                                    position,
                                    Matrix.Identity);
                MERenderComponent renderComponent = new MERenderComponent(entity, PrimitiveShape.Cube);
                return true;
            }
            else
            {
                // Four or more arguments are rejected with false, and no entity or component is
                // created.
                return false;
            }
        }
    }

    public class Command_CreateSphere : Command
    {
        public Command_CreateSphere()
            : base("createSphere", "Creates a new Sphere by default in front of the Camera. Usage x y z.", UsageLevel.DEV)
        {

        }

        /// <summary>
        /// Same three-way split on the argument count as createCube, differing only in the entity
        /// name and PrimitiveShape.Sphere.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            if (args.Count < 3)
            {
                MEBaseEntity entity = new MEBaseEntity("Sphere",
                    MECameraManager.mActiveCamera.Parent.Position +
                    (MECameraManager.mActiveCamera.Parent.Rotation.Forward * 5),
                    Matrix.Identity);
                MERenderComponent renderComponent = new MERenderComponent(entity, PrimitiveShape.Sphere);
                return true;
            }
            else if (args.Count == 3)
            {
                Vector3 position;
                position.X = Parser.toFloat(args[0]);
                position.Y = Parser.toFloat(args[1]);
                position.Z = Parser.toFloat(args[2]);

                MEBaseEntity entity = new MEBaseEntity("Sphere",
                                    position,
                                    Matrix.Identity);
                MERenderComponent renderComponent = new MERenderComponent(entity, PrimitiveShape.Sphere);
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public class Command_CreateShip : Command
    {
        public Command_CreateShip()
            : base("createShip", "Creates a new Ship by default in front of the Camera. Usage x y z.", UsageLevel.DEV)
        {

        }

        /// <summary>
        /// Follows the same argument rules as createCube; only the entity name and the render
        /// source differ.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            if (args.Count < 3)
            {
                MEBaseEntity entity = new MEBaseEntity("Ship",
                    MECameraManager.mActiveCamera.Parent.Position +
                    (MECameraManager.mActiveCamera.Parent.Rotation.Forward * 5),
                    Matrix.Identity);
                // Instead of a primitive shape, the render component receives the
                // Content/Models/Ship asset path.
                MERenderComponent renderComponent = new MERenderComponent(entity, "Content/Models/Ship");
                return true;
            }
            else if (args.Count == 3)
            {
                Vector3 position;
                position.X = Parser.toFloat(args[0]);
                position.Y = Parser.toFloat(args[1]);
                position.Z = Parser.toFloat(args[2]);

                MEBaseEntity entity = new MEBaseEntity("Ship",
                                    position,
                                    Matrix.Identity);
                // The same asset path is used for explicit coordinates, so both branches produce
                // the same model.
                MERenderComponent renderComponent = new MERenderComponent(entity, "Content/Models/Ship");
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    #endregion
}
