// アセットバンドル用の名前空間. 章選択の画面が using しているが、中の型は使われていない(実装は Galvitia.AssetBundles).
namespace AssetBundles
{
}
