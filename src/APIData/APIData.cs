// 参照されるだけの名前空間 (using のみで型は使われない)
namespace APIData.Response
{
}
