// Stand-in for the Windows window, message queue and keyboard, and winmm's timeGetTime. There is
// no real window: each line typed on standard input is one key press (an empty line or "enter" is
// Enter, "esc" is Escape, a letter or digit is that key), queued to the window as WM_KEYDOWN and
// reported once by GetAsyncKeyState.
using System;
using System.Collections.Generic;
using System.Threading;

internal unsafe partial class Module
{
	private static readonly object messageLock = new object();
	private static readonly Queue<int[]> messageQueue = new Queue<int[]>();
	private static readonly HashSet<int> keysPressed = new HashSet<int>();
	private static readonly Dictionary<string, int> windowClasses = new Dictionary<string, int>();
	private static readonly Dictionary<int, int> windowProcedures = new Dictionary<int, int>();
	private static int? quitCode;

	/// <summary>
	/// A key press: WM_KEYDOWN is queued to the window and GetAsyncKeyState reports the key once.
	/// </summary>
	internal static void PressKey(HWND__* hWnd, int virtualKey)
	{
		lock (messageLock)
		{
			messageQueue.Enqueue(new[] { (int)hWnd, 256, virtualKey, 0 });
			keysPressed.Add(virtualKey);
		}
	}

	private static void ReadKeys(HWND__* hWnd)
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim().ToLowerInvariant();
			if (line == "" || line == "enter")
			{
				PressKey(hWnd, 13);
			}
			else if (line == "esc")
			{
				PressKey(hWnd, 27);
			}
			else if (line.Length == 1 && char.IsLetterOrDigit(line[0]))
			{
				PressKey(hWnd, char.ToUpperInvariant(line[0]));
			}
		}
	}

	public static partial ushort RegisterClassA(tagWNDCLASSA* p0)
	{
		windowClasses[new string(*(sbyte**)((nint)p0 + 36))] = *(int*)((nint)p0 + 4);
		return (ushort)windowClasses.Count;
	}

	public static partial HWND__* CreateWindowExA(uint p0, sbyte* p1, sbyte* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11)
	{
		if (!windowClasses.TryGetValue(new string(p1), out int procedure))
		{
			return null;
		}
		HWND__* hWnd = (HWND__*)Module.@new(4u);
		windowProcedures[(int)hWnd] = procedure;
		new Thread(() => ReadKeys(hWnd)) { IsBackground = true }.Start();
		return hWnd;
	}

	public static partial int ShowWindow(HWND__* p0, int p1)
	{
		return 0;
	}

	public static partial int PeekMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4)
	{
		lock (messageLock)
		{
			int[] message = messageQueue.Count != 0 ? messageQueue.Peek() : quitCode.HasValue ? new[] { 0, 18, quitCode.Value, 0 } : null;
			if (message != null)
			{
				for (int i = 0; i < 4; i++)
				{
					*((int*)p0 + i) = message[i];
				}
				// PM_REMOVE
				if ((p4 & 1u) != 0u && messageQueue.Count != 0)
				{
					messageQueue.Dequeue();
				}
				return 1;
			}
		}
		// Nothing waits: let the other threads run instead of spinning.
		Thread.Sleep(1);
		return 0;
	}

	public static partial int TranslateMessage(tagMSG* p0)
	{
		return 0;
	}

	public static partial int DispatchMessageA(tagMSG* p0)
	{
		if (!windowProcedures.TryGetValue(*(int*)p0, out int procedure))
		{
			return 0;
		}
		return ((delegate* unmanaged[Stdcall]<HWND__*, uint, uint, int, int>)procedure)(*(HWND__**)p0, *((uint*)p0 + 1), *((uint*)p0 + 2), *((int*)p0 + 3));
	}

	public static partial int DefWindowProcA(HWND__* p0, uint p1, uint p2, int p3)
	{
		return 0;
	}

	public static partial void PostQuitMessage(int p0)
	{
		lock (messageLock)
		{
			quitCode = p0;
		}
	}

	public static partial short GetAsyncKeyState(int p0)
	{
		lock (messageLock)
		{
			return keysPressed.Remove(p0) ? unchecked((short)32769) : (short)0;
		}
	}

	public static partial uint timeGetTime()
	{
		return (uint)Environment.TickCount;
	}
}
