// Stand-in for the COM interop assembly of Windows' task scheduler library (taskschd.dll, type library
// "TaskScheduler"), which Visual Studio generates from the COM reference and which can't be generated here.
// It declares Windows' own COM interfaces with the members that 004's TaskSchedulerControl calls. The other
// slots that come before them in Windows' interfaces are kept as placeholders (never called), so that each
// called member sits in its own slot. On Windows the calls reach the Task Scheduler service through these
// declarations and the returned objects are COM objects (Marshal.ReleaseComObject works on them); where
// COM is missing (Mono), creating TaskSchedulerClass throws, which the callers catch and log.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    /// <summary>ITaskService: connects to the Task Scheduler service and opens its folders.</summary>
    [ComImport, Guid("2FABA4C7-4DA9-4013-9697-20CC3FD40F85"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITaskService
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        ITaskFolder GetFolder([In, MarshalAs(UnmanagedType.BStr)] string Path);

        // placeholders: GetRunningTasks, NewTask
        void _GetRunningTasks();
        void _NewTask();

        void Connect([In, Optional, MarshalAs(UnmanagedType.Struct)] object serverName,
                     [In, Optional, MarshalAs(UnmanagedType.Struct)] object user,
                     [In, Optional, MarshalAs(UnmanagedType.Struct)] object domain,
                     [In, Optional, MarshalAs(UnmanagedType.Struct)] object password);
    }

    /// <summary>The Task Scheduler service object (CLSID of taskschd.dll's TaskScheduler class).</summary>
    [ComImport, Guid("0F87369F-A4E5-4CFC-BD3E-73E6154572DD"), ClassInterface(ClassInterfaceType.None)]
    public class TaskSchedulerClass : ITaskService
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ITaskFolder GetFolder([In, MarshalAs(UnmanagedType.BStr)] string Path);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void _GetRunningTasks();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void _NewTask();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Connect([In, Optional, MarshalAs(UnmanagedType.Struct)] object serverName,
                                           [In, Optional, MarshalAs(UnmanagedType.Struct)] object user,
                                           [In, Optional, MarshalAs(UnmanagedType.Struct)] object domain,
                                           [In, Optional, MarshalAs(UnmanagedType.Struct)] object password);
    }

    /// <summary>ITaskFolder: a folder of registered tasks.</summary>
    [ComImport, Guid("8CFAC062-A080-4C15-9A88-AA7C2AF80DFC"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITaskFolder
    {
        // placeholders: Name, Path, GetFolder, GetFolders, CreateFolder, DeleteFolder, GetTask
        void _Name();
        void _Path();
        void _GetFolder();
        void _GetFolders();
        void _CreateFolder();
        void _DeleteFolder();
        void _GetTask();

        [return: MarshalAs(UnmanagedType.Interface)]
        IRegisteredTaskCollection GetTasks([In] int flags);
    }

    /// <summary>IRegisteredTaskCollection: the tasks of a folder, enumerable with foreach.</summary>
    [ComImport, Guid("86627EB4-42A7-41E4-A4D9-AC33A72F2D52"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRegisteredTaskCollection : IEnumerable
    {
        int Count { get; }

        // placeholder: Item
        void _Item();

        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>IRegisteredTask: one registered task.</summary>
    [ComImport, Guid("9C86F320-DEE3-4DD1-B972-A303F26B061E"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRegisteredTask
    {
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }

        // placeholders: Path, State
        void _Path();
        void _State();

        bool Enabled { [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: MarshalAs(UnmanagedType.VariantBool)] set; }
    }
}
