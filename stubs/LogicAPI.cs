// Stand-in: the LogicAPI namespace that six scripts import and use no type of; it cannot be had, so it is left empty.
namespace LogicAPI
{
}
