// 取り込まれているだけの名前空間(型はグローバル名前空間にある)
namespace GameDatas { }
namespace CsvbDef { }
namespace GameDataEnum { }
namespace GameDataCommon { }
namespace GameDataEditor { }
namespace Common.Struct { }
namespace Sydevel { }
namespace GcLobbySys { }
namespace GcAccountLinkSys { }
namespace SoldierParameter { }
namespace FieldMangerProperty { }
