/*
 * Stores the user's terminal commands as one JSON string of a CustomCommand[] on the
 * CustomConfiguration, with no cache. Every edit loads the whole array through GetCustomCommands
 * and changes a List copy. SaveCustomCommandsList then serializes the list back and calls
 * SaveConfiguration. Commands are found by Id, so callers may pass any object carrying the right
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace TorteDex.SensorExplorer.Tools.Terminal
{
	using Configuration;
	using Model.Tools.Terminal;

	/// <summary>
	/// Modifies the content of <see cref="CustomConfiguration.CustomTerminalCommandsSaveString"/>.
	/// </summary>
	internal class CustomTerminalCommandsSystem : ICustomTerminalCommands
	{
		private readonly CustomConfiguration _customConfiguration;

		public CustomCommand[] GetCustomCommands()
		{
			// Get the save string (a JSON string of a CustomCommand[])
			var customCommandsString = _customConfiguration.CustomTerminalCommandsSaveString;

			// A null save string yields an empty array, so editing methods then start from an
			// empty list.
			if ( customCommandsString != null )
			{
				//
				// Deserialize the string into the custom commands array
				//

				var customCommandsSerializer = new JavaScriptSerializer();

				return customCommandsSerializer.Deserialize( customCommandsString, typeof( CustomCommand[] ) ) as CustomCommand[];
			}
			else
			{
				return new CustomCommand[ 0 ];
			}
		}

		/// <summary>
		/// If no stored command has the given Id, First throws InvalidOperationException and
		/// nothing is saved; the delete and move methods behave the same.
		/// </summary>
		public void UpdateCustomCommand( CustomCommand updatedCommand )
		{
			//
			// Load the commands into an editable list
			// 

			var customCommands = new List<CustomCommand>( GetCustomCommands() );

			//
			// Update the desired command
			//

			// Get the command we are updating
			var commandToUpdate = customCommands
				.Where( cc => cc.Id == updatedCommand.Id )
				.First();

			// Update everything with the new data
			commandToUpdate.Name = updatedCommand.Name;
			// Only Name and this field are copied from updatedCommand; the stored Id is kept.
			commandToUpdate.CommandToSend = updatedCommand.CommandToSend;

			//
			// Re-save the command list
			//

			SaveCustomCommandsList( customCommands );
		}

		/// <summary>
		/// Overwrites any Id the caller's object had, so the caller can read the assigned Guid
		/// afterwards.
		/// </summary>
		public void AddCustomCommand( CustomCommand newCommand )
		{
			//
			// Assign this command a new unique Id
			//

			newCommand.Id = Guid.NewGuid();

			//
			// Load the commands into an editable list
			// 

			var customCommands = new List<CustomCommand>( GetCustomCommands() );

			//
			// Append the new command at the bottom
			//

			customCommands.Add( newCommand );

			//
			// Re-save the command list
			//

			SaveCustomCommandsList( customCommands );
		}

		public void DeleteCustomCommand( CustomCommand commandToDelete )
		{
			//
			// Load the commands into an editable list
			// 

			var customCommands = new List<CustomCommand>( GetCustomCommands() );

			//
			// Delete the desired command
			//

			// Get the command we are deleting
			var customCommand = customCommands
				.Where( cc => cc.Id == commandToDelete.Id )
				.First();

			// Delete this command
			customCommands.Remove( customCommand );

			//
			// Re-save the command list
			//

			SaveCustomCommandsList( customCommands );
		}

		/// <summary>
		/// With [A, B, C], moving B: index 1, removing gives [A, C], inserting at 0 gives [B, A,
		/// C]. For the first entry, oldIndex - 1 is -1, which List.Insert rejects with
		/// ArgumentOutOfRangeException before saving.
		/// </summary>
		public void MoveCustomCommandUpInList( CustomCommand commandToMoveUp )
		{
			//
			// Load the commands into an editable list
			// 

			var customCommands = new List<CustomCommand>( GetCustomCommands() );

			//
			// Swap the list order
			//

			// Get the command we are moving
			var customCommand = customCommands
				.Where( cc => cc.Id == commandToMoveUp.Id )
				.First();

			// Get the index it's in
			var oldIndex = customCommands.IndexOf( customCommand );

			// Remove it
			customCommands.Remove( customCommand );

			// Insert it the desired index
			customCommands.Insert( oldIndex - 1, customCommand );

			//
			// Re-save the command list
			//

			SaveCustomCommandsList( customCommands );
		}

		/// <summary>
		/// With [A, B, C], moving B: index 1, removing gives [A, C], inserting at 2 gives [A, C,
		/// B]. For the last entry, the target index exceeds the shortened list's count, so
		/// List.Insert throws.
		/// </summary>
		public void MoveCustomCommandDownInList( CustomCommand commandToMoveDown )
		{
			//
			// Load the commands into an editable list
			// 

			var customCommands = new List<CustomCommand>( GetCustomCommands() );

			//
			// Swap the list order
			//

			// Get the command we are moving
			var customCommand = customCommands
				.Where( cc => cc.Id == commandToMoveDown.Id )
				.First();

			// Get the index it's in
			var oldIndex = customCommands.IndexOf( customCommand );

			// Remove it
			customCommands.Remove( customCommand );

			// Insert it the desired index
			customCommands.Insert( oldIndex + 1, customCommand );

			//
			// Re-save the command list
			//

			SaveCustomCommandsList( customCommands );
		}
		
		public CustomTerminalCommandsSystem( CustomConfiguration customConfiguration )
		{
			_customConfiguration = customConfiguration;
		}

		private void SaveCustomCommandsList( List<CustomCommand> customCommands )
		{
			//
			// Parse from the list of commands into a JSON string of the array of the commands
			//

			var customCommandsArray = customCommands.ToArray();

			var customCommandsSerializer = new JavaScriptSerializer();

			// The property is set before SaveConfiguration, so the saved configuration holds the
			// JSON that GetCustomCommands reads back as a CustomCommand[].
			_customConfiguration.CustomTerminalCommandsSaveString = customCommandsSerializer.Serialize( customCommandsArray );

			//
			// Save the customization
			//

			_customConfiguration.SaveConfiguration();
		}
	}
}
