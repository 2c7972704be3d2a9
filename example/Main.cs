/*
 * Builds a Host from args 0 and 1 (parsed as int), prints three call results, and exits 1 on any
 * exception.
 */
#:project ../src
using Com.Bratelix.Network;

try {
	var host = Host.A (args [0], int.Parse (args [1]));
	Console.WriteLine ($"{host.B ()} {host.A ()} {Host.B (args [0], host.A ())}");
} catch (Exception e) {
	Console.Error.WriteLine (e.Message);
	return 1;
}
return 0;
