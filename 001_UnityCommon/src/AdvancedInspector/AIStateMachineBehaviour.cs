/*
 * Abstract Unity state machine behaviour base that adds no members.
 */
using UnityEngine;

namespace AdvancedInspector
{
    public abstract class AIStateMachineBehaviour : StateMachineBehaviour
    {

    }
}
