/*
 * Declares five empty internal attribute classes. They have no members or usage limits, so
 * applying one only tags the target.
 */
using System;

internal class DonotObfuscate : Attribute
{
}

internal class DonotObfuscateClass : Attribute
{
}

internal class DonotObfuscatePublic : Attribute
{
}

internal class DonotObfuscatePublicFields : Attribute
{
}

internal class DonotObfuscatePublicProperties : Attribute
{
}
