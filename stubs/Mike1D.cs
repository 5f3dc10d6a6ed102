// Stand-in for the 1D engine's data access (LANNOLOR.Mike1D.Generic, LANNOLOR.Mike1D.Mike1DDataAccess):
// the "amp" bridge reads the project's network nodes, the "m1dx" bridge writes them as a small
// XML file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
using LANNOLOR.Mike1D.Generic;

namespace LANNOLOR.Mike1D.Generic
{
    public interface IFilePath
    {
        string Path { get; }
    }

    public class FilePath : IFilePath
    {
        public FilePath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public class Diagnostics
    {
    }
}

namespace LANNOLOR.Mike1D.Mike1DDataAccess
{
    public class Connection
    {
        public IFilePath FilePath { get; set; }
        public string BridgeName { get; set; }
    }

    public class Mike1DData
    {
        public Connection Connection { get; set; }
        public List<NetworkNode> Nodes { get; set; }
    }

    public class Mike1DBridge
    {
        public Mike1DData Open(Connection connection, Diagnostics diagnostics)
        {
            return new Mike1DData { Connection = connection, Nodes = ProjectFile.ReadNodes(connection.FilePath.Path) };
        }

        public static void Save(Mike1DData data)
        {
            if (data.Connection.BridgeName != "m1dx")
                throw new NotSupportedException("No bridge writes " + data.Connection.BridgeName + " files.");
            new XElement("Mike1D", data.Nodes.Select(node => new XElement("Node",
                new XAttribute("Id", node.Id),
                new XAttribute("X", node.X),
                new XAttribute("Y", node.Y))))
                .Save(data.Connection.FilePath.Path);
        }
    }
}
