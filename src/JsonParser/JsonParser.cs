// JSON 読み込み用の名前空間. 章選択スクロールが using しているが、中の型は使われていない.
namespace JsonParser
{
}
