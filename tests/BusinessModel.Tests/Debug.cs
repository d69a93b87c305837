using System; using System.Reflection; using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Xunit; using Xunit.Abstractions;
public class DebugTests {
  ITestOutputHelper o; public DebugTests(ITestOutputHelper o){this.o=o;}
  static object F(object x, string n){ Type t=x.GetType(); while(t!=null){ var f=t.GetField(n,BindingFlags.NonPublic|BindingFlags.Instance); if(f!=null) return f.GetValue(x); t=t.BaseType;} return "nofield"; }
  [Fact] public void Dbg(){
    var m = (IBusinessModel)typeof(BusinessModelTests).GetMethod("StartManager",BindingFlags.NonPublic|BindingFlags.Static).Invoke(null,new object[]{9u}).GetType().GetMethod("GetRealTimeBusinessModel").Invoke(typeof(BusinessModelTests).GetMethod("StartManager",BindingFlags.NonPublic|BindingFlags.Static).Invoke(null,new object[]{8u}),null);
    IBusinessObjectEquipment e=null; m.GetBusinessObject("TRK01", ref e);
    m.OnBusinessObjectChanged += (s,n)=>o.WriteLine("notified");
    e.AddStatusChange(new StatusChangeEvent(11, DateTime.Now, false, false, "LOADING", "PRIMARY", false, 0, new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId(1)));
    o.WriteLine("state " + m.GetCurrentBusinessModelState());
    o.WriteLine("raiseOut " + F(e,"m_raiseNotificationsOutOfBusinessModel"));
    o.WriteLine("pending " + ((ICollection)F(e,"m_pendingChangeNotifications")).Count + " batch " + ((ICollection)F(e,"m_batchChangeNotifications")).Count);
    o.WriteLine("threads " + F(m,"m_notificationThreadObjects"));
    System.Threading.Thread.Sleep(2000);
    o.WriteLine("pending " + ((ICollection)F(e,"m_pendingChangeNotifications")).Count + " batch " + ((ICollection)F(e,"m_batchChangeNotifications")).Count);
  }
}
