/*
 * Empty EventArgs subclass used as an event signal with no data.
 */
using System;

public class CollisionInfo : EventArgs {
    public CollisionInfo() { }
}
