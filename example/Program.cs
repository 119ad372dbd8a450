using libRTK;

// Opens the receiver's console, loads the options file given as the first argument, if any, lets
// the server start with no receiver on input stream 1, shows its status and solution, stops it and
// shuts it down. The console's replies reach standard output.
var rtk = new RTKRCVInterop();
if (args.Length > 0)
    rtk.Load(args[0]);
rtk.Set("inpstr1-type", strtype.off);
rtk.Start();
rtk.Status();
rtk.Solution();
rtk.Stop();
rtk.Shutdown();
