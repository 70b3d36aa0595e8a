namespace Callalor.DDP.DesktopObjects.Visitors
{
    /// \~german
    /// <summary>
    /// Besucher-Klasse, welche die erforderlichen Schritte beinhaltet, die zum Löschen eines Objektes durchgeführt werden müssen
    /// </summary>
    /// \~english
    /// Summary of the DestroyVisitor class
    public class DestroyVisitor : IDesktopObjectVisitor
    {
        /// \~german
        /// Konstruktor der DestroyVisitor-Klasse
        /// \~english
        /// Summary of the constructor of the DestroyVisitor class.
        protected internal DestroyVisitor()
        {
        }


        /// \~german
        /// <summary>
        /// Die Visit-Methode, welche die erforderlichen Schritte beinhaltet, die zum Löschen eines Objektes durchgeführt werden müssen.
        /// Ist das Objekt erzeugt, wird es in den Destroying-Zustand versetzt und in folgender Reihenfolge aufgelöst:
        /// - 1. Methode PreDestroy
        /// - 2. Besuch der untergeordneten Objekte
        /// - 3. Methode PostDestroy
        /// Anschließend erhält das Objekt den Zustand Destroyed bzw. Limbo (ohne Elternobjekt).
        /// </summary>
        /// <param name="desktopObject">
        /// Übergabeparameter ist das zerstörende Objekt.
        /// </param>
        /// \~english
        /// The Visit method, whose required steps involved in deleting an object must be performed.
        /// If the object is created, it is set to the Destroying state and resolved in this sequence:
        /// - 1. PreDestroy method
        /// - 2. visiting the child objects
        /// - 3. PostDestroy method
        /// Afterwards the object gets the state Destroyed, or Limbo if it has no parent.
        public void Visit(DesktopObject desktopObject)
        {
            // Objects that never reached the created state skip all hooks and teardown and only
            // get their final state.
            if (desktopObject.IsCreated)
            {
                // OnDestroying is raised while the state is still created; the state changes right
                // after.
                desktopObject.OnDestroying();
                // Set before PreDestroy and the child pass, so everything running during teardown
                // sees Destroying.
                desktopObject.State = DesktopObjectState.Destroying;



                //Pass 1

                desktopObject.PreDestroy();


                //Pass 2

                desktopObject.Iterate(this, false);


                //Pass 3

                desktopObject.PostDestroy();

                // Children are visited before this line, so a parent reaches Destroyed or Limbo
                // only after all its descendants. An object without a parent ends in Limbo instead
                // of Destroyed.
                desktopObject.State = (desktopObject.Parent != null) ?
                    DesktopObjectState.Destroyed :
                    DesktopObjectState.Limbo;


                // Destroyed is raised last. Reference classes listening to it then invalidate
                // their owners after this object's state is final.
                desktopObject.OnDestroyed();
            }
            else
            {
                // Same final state rule as above, but OnDestroying, OnDestroyed and the child pass
                // are not run.
                desktopObject.State = (desktopObject.Parent != null) ?
                    DesktopObjectState.Destroyed :
                    DesktopObjectState.Limbo;

            }
        }
    }
}
