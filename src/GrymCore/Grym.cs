/*
 * Declares the COM interfaces a Windows Forms client uses to drive an external data viewer. The
 * client reaches IGrym through the Grym coclass interface and takes a BaseCollection from it,
 * whose iterator yields IBaseReference entries. It passes one of those entries to GetBaseView to
 * get an IBaseViewThread, and that view's Factory parses text into an ICommandLine, which
 * ExecuteCommandLine then runs on the same view. Every interface is IUnknown-based, so members are
 * called by vtable slot in declaration order: reordering, adding or removing members changes which
 * native method runs.
 */
namespace GrymCore
{
[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("EE719DD4-5C27-4441-AE57-B3DE040312F2")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface IBaseReference
{
/// <summary>
/// The name is returned as a BSTR and marshalled to a string. MainForm lists it in the city box and
/// later passes the same text to BaseCollection.FindBase.
/// </summary>
string Name{ [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] get;}
}


/// <summary>
/// One viewer bound to a single base, obtained from IGrym.GetBaseView; MainForm activates it,
/// builds a command through its Factory and runs that command on it.
/// </summary>
[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("506A3A5E-825D-4353-8E35-0DDD1C11DCD2")]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
public interface IBaseViewThread
{
/// <summary>
/// nCmdShow takes a Win32 window show code and is 1 when omitted; MainForm passes 3, its
/// SW_SHOWMAXIMIZED constant.
/// </summary>
void Activate([global::System.Runtime.InteropServices.InAttribute]
int nCmdShow = 1);
/// <summary>
/// The result comes back as a VARIANT marshalled to object; MainForm discards it.
/// </summary>
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)]
object ExecuteCommandLine([global::System.Runtime.InteropServices.InAttribute]
[global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
ICommandLine pCmdLine);
/// <summary>
/// Source of the ICommandLine that ExecuteCommandLine on this same view consumes.
/// </summary>
IGrymObjectFactory Factory{ [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] get;}
}


[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[global::System.Runtime.InteropServices.GuidAttribute("060EA9BC-5E81-49F0-AD1E-4CE9CB5022BF")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
public interface IGrym
{
/// <summary>
/// MainForm reads this once in its constructor to fill the list, and again on each search to call
/// FindBase.
/// </summary>
global::GrymCore.BaseCollection BaseCollection{ [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] get;}
/// <summary>
/// Both flags are true when omitted; MainForm passes bRun true and bAllowChangeFromUI false, and
/// treats a null result as failure to start the viewer.
/// </summary>
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
IBaseViewThread GetBaseView([global::System.Runtime.InteropServices.InAttribute]
[global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
IBaseReference pBaseRef, [global::System.Runtime.InteropServices.InAttribute]
bool bRun = true, [global::System.Runtime.InteropServices.InAttribute]
bool bAllowChangeFromUI = true);
}


[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("9FEEC37F-5EB0-421B-B36A-8719A0F4C9CC")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface IGrymObjectFactory
{
/// <summary>
/// MainForm passes text of the form !find:map_building "street" "house" !select:zoom and treats a
/// null result as failure.
/// </summary>
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
ICommandLine ParseCommandLine([global::System.Runtime.InteropServices.InAttribute]
[global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
string bsCmdLine);
}


/// <summary>
/// The viewer's coclass interface: MainForm casts the created object to it. It shares the IID of
/// IGrym and adds no members.
/// </summary>
[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("060EA9BC-5E81-49F0-AD1E-4CE9CB5022BF")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface Grym : IGrym
{
}


[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("7C50DFA4-BFD6-4DF7-AE21-2306BA23084B")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface BaseCollection
{
/// <summary>
/// Iterator over every installed base; MainForm lists their names.
/// </summary>
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
IBaseIterator GetBaseIterator();
/// <summary>
/// The base of exactly that name, or null where none is installed.
/// </summary>
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
IBaseReference FindBase([global::System.Runtime.InteropServices.InAttribute]
[global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
string bsName);
}


/// <summary>
/// MainForm calls GetNext on one iterator until it returns null.
/// </summary>
[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("BF69B051-5084-4A5C-84A2-1BCBAFA6344C")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface IBaseIterator
{
/// <summary>
/// The next base, or null after the last one.
/// </summary>
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
IBaseReference GetNext();
}


/// <summary>
/// A parsed command line, passed from IGrymObjectFactory.ParseCommandLine to
/// IBaseViewThread.ExecuteCommandLine; MainForm calls nothing on it.
/// </summary>
[global::System.Runtime.InteropServices.ComImportAttribute()]
[global::System.Runtime.InteropServices.GuidAttribute("4A8B61FF-EF50-4B36-9458-183105A47CAA")]
[global::System.Runtime.InteropServices.TypeIdentifierAttribute()]
[global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface ICommandLine
{
}
}
