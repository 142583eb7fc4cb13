// Namespaces that the files name in a using directive and that hold nothing of their own here.
namespace DCS_100.MyGlobal { }
namespace DCS_100.VM { }
namespace DCS_100.ViewModel.Command { }
namespace DCS_100.View { }
namespace DCS_100.MyWindow { }
namespace DCS_100.Service { }
namespace DCS_100.Properties { }
namespace DCS_100.Model.Data { }
namespace DCS_100.MyViewModels { }
namespace DCS_100.BasicFunction { }
namespace DCS_100.Dialog { }
namespace DCS_100.Language { }
