// Star.UI の名前空間のうち, using で名前だけが使われ中にクラスがまだないもの.
namespace Star.UI.BookList { }
namespace Star.UI.CharaList { }
namespace Star.UI.ParameterSetting { }
namespace Star.UI.Sortie { }
namespace Star.UI.Training { }
namespace Star.UI.Tutorial { }
namespace Star.UI.Warp { }
