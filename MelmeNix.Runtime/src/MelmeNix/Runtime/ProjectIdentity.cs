using System;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// Name and id of a project in a project file.
    /// </summary>
    public sealed class ProjectIdentity
    {
        /// <summary>
        /// A new project gets a new id.
        /// </summary>
        public ProjectIdentity (string name)
            : this (name, Guid.NewGuid ())
        {
        }

        public ProjectIdentity (string name, Guid id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Name { get; private set; }

        public Guid Id { get; private set; }
    }
}
