// Stand-in for the BitStrap inspector plug-in: the scripts only name its namespace, and no member
// of it is called.
namespace BitStrap
{
}
