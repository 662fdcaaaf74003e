// RoomCharaManager names these namespaces in its using directives; nothing else lives in them.
namespace GameDatabase.DBEnum
{
}
