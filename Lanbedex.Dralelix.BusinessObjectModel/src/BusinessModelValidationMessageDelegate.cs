/*
 * Declares a callback that hands over a validation message manager.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public delegate void BusinessModelValidationMessageDelegate(BusinessModelValidationMessageManager validationMessageManager);
}
