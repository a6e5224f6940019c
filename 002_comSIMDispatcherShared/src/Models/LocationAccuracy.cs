/*
 * Five accuracy levels ascending from NotSet (0) through Object (4).
 */
using System;

namespace com.SIMDispatcher.Shared.Models
{
    public enum LocationAccuracy
    {
        NotSet = 0,
        District = 1,
        Street = 2,
        Housenumber = 3,
        Object = 4
    }
}
