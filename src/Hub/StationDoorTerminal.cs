/*
 * Door panel at a station that opens only while transit to the Hub is active. Its NonActive step
 * checks TransitSystem and either moves to Active or explains that transit is off. The first
 * Active step sets the door to Error and performs it; later ones show the door-opened bubble.
 */
namespace Hub
{
    public class StationDoorTerminal : Terminal
    {
        public Door door;
        private bool flag;
 
        public override void ActivateNonActive()
        {
            base.ActivateNonActive();
            if (TransitSystem.instance.isActive(Destinations.Hub))
            {
                State = TerminalState.Active;
                Perform();
            }
            else
            {
                TextBubbles("Dialog:S12HomeSweetHome:TransitNotActive");
            }
        }
 
        protected override void ActivateActive()
        {
            if (!flag)
            {
                flag = !flag;
                door.State = TerminalState.Error;
                door.Perform();
                return;
            }
            base.ActivateActive();
            TextBubbles("Dialog:Terminal:DoorOpened");
        }
    }
}
