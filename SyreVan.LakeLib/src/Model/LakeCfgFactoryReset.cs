/*
 * Factory reset setting as a byte: Default 0, Request 1.
 */
namespace SyreVan.LakeLib.Model;

public enum LakeCfgFactoryReset : byte
{
    Default,
    Request
}
