// Stand-in for the SMTool plug-in: the scripts only name its namespace (ControlFinish), and no member
// of it is called.
namespace SMTool
{
}
