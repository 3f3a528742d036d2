/*
 * Resistance kinds: Tesla, FlameThrower, Biogun; Tesla is the zero default.
 */
using Assets.Scripts.GoogleDrive.Tables;
using UnityEngine;

namespace Assets.Scripts.GoogleDrive.Tables
{
    public enum ResistType
    {
        Tesla,
        FlameThrower,
        Biogun
    }
}
