/*
 * Gives an animation clip group a serialized machine excitement type, exposed read-only.
 */
using UnityEngine;

public class AnimClipGroupMachine : AnimClipGroup
{
    [SerializeField] private MachineExcitementAnimationType m_excitement_type;
    public MachineExcitementAnimationType MachineAnimationType { get { return m_excitement_type; } }
}
