/*
 * Turns raw bytes from a Bluetooth stream into AT command lines. Each read is decoded as UTF-8 and
 * appended to a carry-over text buffer. The buffer is then split on CR LF, and the complete lines
 * are added to the Commands list. A trailing fragment with no CR LF is put back into the buffer so
 * that it joins the next read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SyreVan.GridPhone.Framework;

namespace SyreVan.GridPhone.HandsFree
{
	public class ATCommandBuffer
	{
        private const string ATCommandTermination = "\r\n";
		private readonly byte[] _buffer = new byte[ 2024 ];
		private readonly StringBuilder _atCommandBuffer = new StringBuilder();
		public List<ATCommand> Commands { get; } = new List<ATCommand>( 10 );

        public bool ReadAtCommands( IBluetoothStream stream )
        {
            int bytesRead = stream.DataAvailable ? stream.Read( _buffer, 0, _buffer.Length ) : 0;

            if( bytesRead <= 0 )
            {
                return false; // nothing to do
            }

            _atCommandBuffer.Append( Encoding.UTF8.GetString( _buffer, 0, bytesRead ) );
            Commands.AddRange( ParseATCommands( _atCommandBuffer ) );
            return true;
        }

        public static IEnumerable<ATCommand> ParseATCommands( StringBuilder buffer )
		{
            string disassembleBuffer = buffer.ToString();
            buffer.Clear();

            // For "OK\r\n+CIEV: 1,1" the text doesn't end with CR LF, so "OK" is returned and
            // "+CIEV: 1,1" stays in the buffer. Empty pieces from back-to-back terminators are
            // dropped by the split.
            bool bufferHasIncompleteCommand = !disassembleBuffer.EndsWith( ATCommandTermination );
            var commandsInBuffer = disassembleBuffer.Split( new[] { ATCommandTermination }, System.StringSplitOptions.RemoveEmptyEntries ).ToList();

            if( bufferHasIncompleteCommand )
            {
                buffer.Append( commandsInBuffer.Last() );
            }

            var commandsToReturn = bufferHasIncompleteCommand ? commandsInBuffer.Take( commandsInBuffer.Count - 1 ) : commandsInBuffer;
			return commandsToReturn.Select( c => new ATCommand( c ) );
        }
	}
}
