/*
 * Saves and restores the column widths of a DataGridView through ConfigurationManager, at user,
 * profile or machine scope. The storage key is the simple name of the grid type's assembly
 * followed by the caller's ID. SaveSettings takes a snapshot of the current widths and writes it.
 * ApplySettings builds the same snapshot, passes it to the matching read, and sets each column
 * from the result. Exceptions are written to MMTrace rather than thrown to the caller.
 */
using System;
using System.Windows.Forms;

namespace Lanbedex.Dralelix.Common
{
  public class DataGridViewSettingStore
  {
    /// <summary>
    /// Holds the stored widths. The parameterless constructor leaves ColumnWidths null until it is
    /// set.
    /// </summary>
    public class DataGridViewSettings
    {
      private int[] m_columnWidths;

      public DataGridViewSettings(DataGridView dataGridView)
      {
        m_columnWidths = new int[dataGridView.Columns.Count];
        // Widths are copied in column-index order, so entry i of the array belongs to column i.
        for (int index = 0; index != m_columnWidths.Length; ++index)
        {
          m_columnWidths[index] = dataGridView.Columns[index].Width;
        }
      }

      public DataGridViewSettings()
      {

      }

      public int[] ColumnWidths
      {
        get { return m_columnWidths; }
        set { m_columnWidths = value; }
      }

    }

    /// <summary>
    /// Applies the settings.
    /// </summary>
    /// <param name="dataGridViewId">The data grid view id.</param>
    public static void ApplySettings(DataGridView datGridView, 
                                      ConfigurationDefinitions.ConfigurationLocality configurationLocality,
                                        string dataGridViewId)
    {
      try
      {
        DataGridViewSettings settings = new DataGridViewSettings(datGridView);
        // SaveSettings builds its key the same way, so both methods need the same dataGridViewId
        // for a saved layout to be found. For example, a grid type from assembly "App.Ui" with the
        // ID "Orders" uses the key "App.UiOrders".
        dataGridViewId = GetDataGridViewAssemblyName(datGridView) + dataGridViewId;
        // Any other locality value skips the read and simply re-applies the grid's current widths.
        if (configurationLocality == ConfigurationDefinitions.ConfigurationLocality.User)
        {
          settings = (DataGridViewSettings)ConfigurationManager.GetCurrentUserConfiguration(settings, dataGridViewId);
        }
        else if (configurationLocality == ConfigurationDefinitions.ConfigurationLocality.Profile)
        {
          settings = (DataGridViewSettings)ConfigurationManager.GetCurrentProfileConfiguration(settings, dataGridViewId);
        }
        else if (configurationLocality == ConfigurationDefinitions.ConfigurationLocality.Machine)
        {
          settings = (DataGridViewSettings)ConfigurationManager.GetMachineConfiguration(settings, dataGridViewId);
        }

        // If the stored array is shorter than the column count, earlier columns are already set
        // and the rest keep their widths. Extra stored entries are ignored. A null ColumnWidths is
        // not caught here and reaches the outer trace.
        try  // can catch an exception if the num of columns in the settings is different to whats being requested. 
        {
          for (int index = 0; index < datGridView.Columns.Count;++index)
          {
            datGridView.Columns[index].Width = settings.ColumnWidths[index];
          }
        }
        catch (IndexOutOfRangeException)
        {
        }
      }
      catch (Exception exce)
      {
        MMTrace.TraceError(exce.ToString());
      }
    }

    /// <summary>
    /// Saves the settings.
    /// </summary>
    /// <param name="dataGridViewId">The data grid view id.</param>
    public static void SaveSettings(DataGridView dataGridView,
                                    ConfigurationDefinitions.ConfigurationLocality configurationLocality,
                                      string dataGridViewId)
    {
      try
      {
        // just record column widths at this stage
        // may  add font and header attributes later if required.
        DataGridViewSettings settings = new DataGridViewSettings(dataGridView);
        dataGridViewId = GetDataGridViewAssemblyName(dataGridView) + dataGridViewId;
        if (configurationLocality == ConfigurationDefinitions.ConfigurationLocality.User)
        {
          ConfigurationManager.SetCurrentUserConfiguration(settings, dataGridViewId);
        }
        else if (configurationLocality == ConfigurationDefinitions.ConfigurationLocality.Profile)
        {
          ConfigurationManager.SetCurrentProfileConfiguration(settings, dataGridViewId);
        }
        else if (configurationLocality == ConfigurationDefinitions.ConfigurationLocality.Machine)
        {
          ConfigurationManager.SetMachineConfiguration(settings, dataGridViewId);
        }
      }
      catch (Exception exce)
      {
        MMTrace.TraceError(exce.ToString());
      }
    }

    private static string GetDataGridViewAssemblyName(DataGridView dataGridView)
    {
      string trimmedName = "";
      try
      {
          System.Type t = dataGridView.GetType();
          string assemblyName = t.Assembly.FullName;
          string[] tempName = assemblyName.Split(',');
          trimmedName = tempName[0];
      }
      catch (Exception ex)
      {
          MMTrace.TraceError(ex.ToString());
      }
      return trimmedName;
    }

  }
}
