/*
 * Stand-in for namespaces of the maker's libraries that the project imports but uses nothing
 * from. A namespace without types is only seen inside its own compilation, so each project that
 * imports them compiles this file too. See README.md.
 */
namespace LORVIVIO.Base.OS { }
namespace LORVIVIO.Base.Configuration { }
namespace LORVIVIO.Editor.Controls { }
namespace LORVIVIO.Metadata.Parser { }
namespace LORVIVIO.Metadata.Data { }
namespace LORVIVIO.Metadata.Model.Definitions.Structures { }
