// Stand-in for Microsoft SQL Server: the TDS side (MS-TDS, version 7.4) of one client connection, and the token
// writer that the session fills: PRELOGIN (no encryption), LOGIN7 with any SQL login, SQL batches, RPC calls,
// transaction manager requests and attention.
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

sealed class Connection(Server server, TcpClient client)
{
    const int PacketSize = 4096;
    readonly NetworkStream stream = client.GetStream();

    public void Run()
    {
        Session session = null;
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                var reader = new BinaryReader(new MemoryStream(data), Encoding.Unicode);
                var output = new TokenWriter();
                if (type == 0x12)
                {
                    Send(0x04, PreLoginResponse());
                    continue;
                }
                if (type == 0x10)
                {
                    string database = Login(data);
                    session = new Session(server, output);
                    try
                    {
                        session.Use(database, true);
                    }
                    catch (SqlError e)
                    {
                        output.Error(e.Number, e.Message);
                        output.Done(0xFD, 0x02, 0, -1);
                        Send(0x04, output.ToArray());
                        return;
                    }
                    output.Collations();
                    output.LoginAck();
                    // The packet size is fixed at 4096, whatever size LOGIN7 asks for, whereas SQL
                    // Server uses the size the client requests, within its limits.
                    output.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
                    output.Done(0xFD, 0, 0, -1);
                    Send(0x04, output.ToArray());
                    continue;
                }
                if (session == null) return;
                session.Output = output;
                // A pooled connection taken again asks for a reset: back to its login's database.
                if ((status & 0x18) != 0) session.Reset();
                if (type == 0x01)
                {
                    SkipHeaders(reader);
                    session.Batch(Encoding.Unicode.GetString(reader.ReadBytes(data.Length - (int)reader.BaseStream.Position)));
                }
                else if (type == 0x03)
                {
                    SkipHeaders(reader);
                    while (reader.BaseStream.Position < data.Length)
                    {
                        ushort nameLength = reader.ReadUInt16();
                        // Of the well-known procedure ids, only 10 (sp_executesql) is recognised
                        // here. Others, such as sp_prepare, get an empty name and then fail as a
                        // stored procedure that cannot be found, whereas SQL Server runs them.
                        string name = nameLength == 0xFFFF ? (reader.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(reader.ReadChars(nameLength));
                        reader.ReadUInt16(); // option flags
                        var parameters = new List<(string, object)>();
                        while (reader.BaseStream.Position < data.Length && data[reader.BaseStream.Position] < 0x80)
                        {
                            string parameterName = new string(reader.ReadChars(reader.ReadByte()));
                            reader.ReadByte(); // status flags
                            parameters.Add((parameterName, ReadValue(reader)));
                        }
                        bool more = reader.BaseStream.Position < data.Length;
                        if (more) reader.ReadByte(); // batch flag
                        session.Rpc(name, parameters, more);
                    }
                }
                else if (type == 0x0E)
                {
                    SkipHeaders(reader);
                    session.Transaction(reader.ReadUInt16());
                }
                else if (type == 0x06)
                    output.Done(0xFD, 0x20, 0, -1);
                else
                    return;
                Send(0x04, output.ToArray());
            }
        }
        catch (IOException) { } // the client has gone
        catch (Exception e)
        {
            Console.Error.WriteLine($"connection closed: {e.Message}");
        }
        finally
        {
            session?.Dispose();
            client.Dispose();
        }
    }

    (byte type, byte status, byte[] data) ReadMessage()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0, last;
        do
        {
            stream.ReadExactly(header);
            if (data.Length == 0) (type, status) = (header[0], header[1]);
            last = header[1];
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            data.Write(body);
        } while ((last & 0x01) == 0);
        return (type, status, data.ToArray());
    }

    void Send(byte type, byte[] payload)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(PacketSize - 8, payload.Length - offset);
            bool last = offset + length == payload.Length;
            stream.Write([type, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0]);
            stream.Write(payload, offset, length);
            offset += length;
        } while (offset < payload.Length);
    }

    // VERSION 11.0, ENCRYPT 2 (not supported): the client then sends everything in the clear.
    static byte[] PreLoginResponse() => [0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2];

    // Only the database is read from LOGIN7: any user and password are accepted.
    static string Login(byte[] data)
    {
        int offset = BitConverter.ToUInt16(data, 68), length = BitConverter.ToUInt16(data, 70);
        return length == 0 ? "master" : Encoding.Unicode.GetString(data, offset, length * 2);
    }

    static void SkipHeaders(BinaryReader reader) => reader.BaseStream.Position = reader.ReadInt32();

    // One RPC parameter value: TYPE_INFO then the value, as the client writes them.
    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: return (long)r.ReadByte();
            case 0x32: return r.ReadByte() != 0;
            case 0x34: return (long)r.ReadInt16();
            case 0x38: return (long)r.ReadInt32();
            case 0x7F: return r.ReadInt64();
            case 0x3B: return (double)r.ReadSingle();
            case 0x3E: return r.ReadDouble();
            case 0x3D: return ReadDateTime(r, 8);
            case 0x3C: return ReadMoney(r, 8);
            case 0x7A: return ReadMoney(r, 4);
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
            {
                r.ReadByte(); // maximum length
                int length = r.ReadByte();
                if (length == 0) return DBNull.Value;
                return type switch
                {
                    0x24 => new Guid(r.ReadBytes(16)),
                    0x26 => length switch { 1 => r.ReadByte(), 2 => r.ReadInt16(), 4 => r.ReadInt32(), _ => r.ReadInt64() },
                    0x68 => r.ReadByte() != 0,
                    0x6D => length == 4 ? r.ReadSingle() : r.ReadDouble(),
                    0x6E => ReadMoney(r, length),
                    _ => ReadDateTime(r, length),
                };
            }
            case 0x6A: case 0x6C:
            {
                r.ReadBytes(2); // maximum length, precision
                byte scale = r.ReadByte();
                int length = r.ReadByte();
                if (length == 0) return DBNull.Value;
                bool positive = r.ReadByte() == 1;
                var magnitude = new BigInteger(r.ReadBytes(length - 1), isUnsigned: true);
                decimal value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                return positive ? value : -value;
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                ushort maximum = r.ReadUInt16();
                bool unicode = type == 0xE7 || type == 0xEF, binary = type == 0xA5 || type == 0xAD;
                if (!binary) r.ReadBytes(5); // collation
                byte[] bytes;
                if (maximum == 0xFFFF)
                {
                    // PLP: total length (all ones for null), then chunks up to a zero length.
                    if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                    var chunks = new MemoryStream();
                    for (int chunk; (chunk = r.ReadInt32()) != 0;) chunks.Write(r.ReadBytes(chunk));
                    bytes = chunks.ToArray();
                }
                else
                {
                    ushort length = r.ReadUInt16();
                    if (length == 0xFFFF) return DBNull.Value;
                    bytes = r.ReadBytes(length);
                }
                return binary ? bytes : (unicode ? Encoding.Unicode : TokenWriter.Ansi).GetString(bytes);
            }
            case 0x63: case 0x23: case 0x22:
            {
                r.ReadInt32(); // maximum length
                if (type != 0x22) r.ReadBytes(5);
                int length = r.ReadInt32();
                if (length == -1) return DBNull.Value;
                byte[] bytes = r.ReadBytes(length);
                return type == 0x22 ? bytes : (type == 0x63 ? Encoding.Unicode : TokenWriter.Ansi).GetString(bytes);
            }
            default:
                // Parameters of other TDS types, such as date, time, datetime2, datetimeoffset and
                // xml, which SQL Server accepts, throw here and close the whole connection through
                // the catch in Run.
                throw new NotSupportedException($"The stand-in does not take parameters of TDS type 0x{type:X2}.");
        }
    }

    static DateTime ReadDateTime(BinaryReader r, int length) => length == 4
        ? TokenWriter.BaseDate.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16())
        : TokenWriter.BaseDate.AddDays(r.ReadInt32()).AddTicks(r.ReadUInt32() * 100000L / 3);

    static decimal ReadMoney(BinaryReader r, int length) =>
        (length == 4 ? r.ReadInt32() : ((long)r.ReadInt32() << 32) | r.ReadUInt32()) / 10000m;
}

// The response tokens; Send cuts them into packets.
sealed class TokenWriter
{
    public static readonly DateTime BaseDate = new(1900, 1, 1);
    public static readonly Encoding Ansi = CodePagesEncodingProvider.Instance.GetEncoding(1252);
    // SQL_Latin1_General_CP1_CI_AS: code page 1252 for char, varchar and text.
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    readonly MemoryStream buffer = new();
    readonly BinaryWriter w;

    public TokenWriter() => w = new BinaryWriter(buffer, Encoding.Unicode);

    public byte[] ToArray() => buffer.ToArray();

    void BVarChar(string s) { w.Write((byte)s.Length); w.Write(s.ToCharArray()); }

    void UsVarChar(string s) { w.Write((ushort)s.Length); w.Write(s.ToCharArray()); }

    // A token whose body follows a two-byte length.
    void Sized(byte token, Action body)
    {
        w.Write(token);
        long at = buffer.Position;
        w.Write((ushort)0);
        body();
        long end = buffer.Position;
        buffer.Position = at;
        w.Write((ushort)(end - at - 2));
        buffer.Position = end;
    }

    public void LoginAck() => Sized(0xAD, () =>
    {
        w.Write((byte)1);
        w.Write([0x74, 0x00, 0x00, 0x04]);
        BVarChar("Microsoft SQL Server");
        w.Write([11, 0, 0, 0]);
    });

    public void EnvChange(byte type, string newValue, string oldValue) => Sized(0xE3, () =>
    {
        w.Write(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    });

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue) => Sized(0xE3, () =>
    {
        w.Write(type);
        w.Write((byte)newValue.Length);
        w.Write(newValue);
        w.Write((byte)oldValue.Length);
        w.Write(oldValue);
    });

    public void Collations() => EnvChange(7, Collation, []);

    public void Error(int number, string message) => Sized(0xAA, () =>
    {
        // State, class and line are fixed at 1, 16 and 1 for every error, whereas SQL Server sends
        // the actual values of each error.
        w.Write(number);
        w.Write((byte)1); // state
        w.Write((byte)16); // class: an error the user can correct
        UsVarChar(message);
        BVarChar("SqlServerStandIn");
        BVarChar("");
        w.Write(1); // line
    });

    // DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF); a count below zero is not sent.
    public void Done(byte token, ushort status, ushort command, long count)
    {
        w.Write(token);
        w.Write((ushort)(status | (count >= 0 ? 0x10 : 0)));
        w.Write(command);
        w.Write(Math.Max(count, 0));
    }

    public void ReturnStatus(int value)
    {
        w.Write((byte)0x79);
        w.Write(value);
    }

    public void Columns(IList<Column> columns)
    {
        w.Write((byte)0x81);
        w.Write((ushort)columns.Count);
        foreach (Column c in columns)
        {
            w.Write(0); // user type
            // Every column is described as nullable and updatable with no user type, whatever the
            // source column allows, whereas SQL Server sends each column's own attributes.
            w.Write((ushort)0x0009); // nullable, updatable
            switch (c.Type)
            {
                case "uniqueidentifier": w.Write([0x24, 16]); break;
                case "tinyint": w.Write([0x26, 1]); break;
                case "smallint": w.Write([0x26, 2]); break;
                case "int": w.Write([0x26, 4]); break;
                case "bigint": w.Write([0x26, 8]); break;
                case "bit": w.Write([0x68, 1]); break;
                case "real": w.Write([0x6D, 4]); break;
                case "float": w.Write([0x6D, 8]); break;
                // Decimal columns are always sent with precision 38 and 17-byte values, whereas
                // SQL Server sends the column's declared precision.
                case "decimal": w.Write([0x6A, 17, 38, c.Scale]); break;
                case "smallmoney": w.Write([0x6E, 4]); break;
                case "money": w.Write([0x6E, 8]); break;
                case "datetime": w.Write([0x6F, 8]); break;
                // Character and binary columns always announce a maximum of 8000 bytes, whereas
                // SQL Server announces the declared length.
                case "nvarchar": w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
                case "varchar": w.Write((byte)0xA7); w.Write((ushort)8000); w.Write(Collation); break;
                case "varbinary": w.Write((byte)0xA5); w.Write((ushort)8000); break;
                default: // ntext, text: no table name parts
                    w.Write((byte)(c.Type == "ntext" ? 0x63 : 0x23));
                    w.Write(int.MaxValue);
                    w.Write(Collation);
                    w.Write((byte)0);
                    break;
            }
            BVarChar(c.Name);
        }
    }

    public void Row(IList<Column> columns, object[] values)
    {
        w.Write((byte)0xD1);
        for (int i = 0; i < columns.Count; i++)
        {
            object v = values[i];
            string type = columns[i].Type;
            var inv = CultureInfo.InvariantCulture;
            if (v is DBNull)
            {
                if (type is "nvarchar" or "varchar" or "varbinary") w.Write((ushort)0xFFFF);
                else w.Write((byte)0);
                continue;
            }
            switch (type)
            {
                case "uniqueidentifier":
                    w.Write((byte)16);
                    w.Write((v is byte[] b ? new Guid(b) : Guid.Parse(Convert.ToString(v, inv))).ToByteArray());
                    break;
                case "tinyint": w.Write((byte)1); w.Write(Convert.ToByte(v, inv)); break;
                case "smallint": w.Write((byte)2); w.Write(Convert.ToInt16(v, inv)); break;
                case "int": w.Write((byte)4); w.Write(Convert.ToInt32(v, inv)); break;
                case "bigint": w.Write((byte)8); w.Write(Convert.ToInt64(v, inv)); break;
                case "bit": w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v, inv) != 0 ? 1 : 0)); break;
                case "real": w.Write((byte)4); w.Write(Convert.ToSingle(v, inv)); break;
                case "float": w.Write((byte)8); w.Write(Convert.ToDouble(v, inv)); break;
                case "decimal":
                {
                    decimal d = Math.Round(Convert.ToDecimal(v, inv), columns[i].Scale);
                    var magnitude = (BigInteger)(Math.Abs(d) * (decimal)BigInteger.Pow(10, columns[i].Scale));
                    var bytes = new byte[16];
                    magnitude.TryWriteBytes(bytes, out _, isUnsigned: true);
                    w.Write((byte)17);
                    w.Write((byte)(d < 0 ? 0 : 1));
                    w.Write(bytes);
                    break;
                }
                case "smallmoney": w.Write((byte)4); w.Write((int)(Convert.ToDecimal(v, inv) * 10000)); break;
                case "money":
                {
                    long money = (long)(Convert.ToDecimal(v, inv) * 10000);
                    w.Write((byte)8);
                    w.Write((int)(money >> 32));
                    w.Write((uint)money);
                    break;
                }
                case "datetime":
                {
                    DateTime t = Convert.ToDateTime(v, inv);
                    w.Write((byte)8);
                    w.Write((t.Date - BaseDate).Days);
                    // The time of day is truncated to 1/300-second units here, whereas SQL Server
                    // rounds datetime values to its .000, .003 and .007 increments.
                    w.Write((uint)(t.TimeOfDay.Ticks * 3 / 100000));
                    break;
                }
                default:
                {
                    byte[] bytes = v is byte[] raw ? raw : (type is "nvarchar" or "ntext" ? Encoding.Unicode : Ansi).GetBytes(Convert.ToString(v, inv));
                    if (type is "nvarchar" or "varchar" or "varbinary")
                        w.Write((ushort)bytes.Length);
                    else
                    {
                        w.Write((byte)16);
                        // Text and ntext values carry a zero text pointer and timestamp here,
                        // whereas SQL Server sends real ones.
                        w.Write(new byte[16 + 8]); // text pointer, timestamp
                        w.Write(bytes.Length);
                    }
                    w.Write(bytes);
                    break;
                }
            }
        }
    }
}
