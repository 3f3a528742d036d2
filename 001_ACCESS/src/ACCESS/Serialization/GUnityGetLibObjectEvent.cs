/*
 * Callback signature returning the object for a UIN id and requested Type.
 */
using System;

namespace ACCESS.Serialization
{
    public delegate object GUnityGetLibObjectEvent(UIN id, Type type);
}
