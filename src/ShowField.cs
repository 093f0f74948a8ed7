/*
 * Declares an empty marker attribute with no members, which tags Settings fields such as
 * tapProgress and CameraDistance.
 */
using System;

public class ShowField : Attribute
{
}
