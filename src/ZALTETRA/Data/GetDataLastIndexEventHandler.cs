/*
 * Parameterless callback signature that returns the last data index as a uint.
 */
namespace ZALTETRA
{
namespace Data
{
    public delegate uint GetDataLastIndexEventHandler();
    }
}
