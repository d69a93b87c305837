namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces {
    // <summary>
    // A delegate used to signify when events arrive to allow anything that has to 
    // react to them to do so.
    // </summary>
    // <param name="sender"></param>
    // <param name="changeNotification"></param>
    public delegate void OnBusinessObjectChangedDelegate(IBusinessObjectReader sender,
      BusinessModelChangeNotification changeNotification);

    /// <summary>
    /// This is the bulk form of the single change delegate. Handlers may run on a thread other than
    /// the one updating the model, so they must marshal back before touching UI.
    /// </summary>
    public delegate void OnBusinessObjectChangedBulkDelegate(IBusinessObjectReader sender,
                                                             BusinessModelBulkChangeNotification changeNotification);

    /// <summary>
    /// Passes the row number plus label and value text of the changed property sheet entry.
    /// </summary>
    public delegate void PropertySheetValueChangedDelegate(int rowNumber, string labelText, string valueText);
    /// <summary>
    /// Carries no arguments, so handlers get no detail of what changed.
    /// </summary>
    public delegate void PropertySheetStructureChangedDelegate();
}
