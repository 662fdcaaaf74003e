/*
 * Component that only stores a link to one room floor manager and has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.Events;
using Galvitia;

/// <summary>
/// ルーム用フロアデバック
/// </summary>
namespace Star
{
    public class RoomFloorDebugInspect : MonoBehaviour
    {
        public IRoomFloorManager m_LinkFloor;
    }
}
