/*
 * An instrument with no behaviour of its own beyond InstrumentAM.
 */
using UnityEngine;

public class SheepFife : InstrumentAM
{
}
