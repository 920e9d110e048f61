/*
 * Declares an empty class with no members.
 */
using UnityEngine;

namespace Core
{
    public class PlatformProvider
    {
        
    }
}
