/*
 * Enumerates eight kinds of database value, from String to Object.
 */
namespace WebGridAjax.Models
{
    public enum EDbTypes
    {
        String,
        Short,
        Integer,
        Long,
        Decimal,
        Date,
        RowId,
        Object,
    }
}
