// Stand-in for Mastercam: tool profiles of Cnc.Tool.Interop and their import from ASCII DXF files.
using Mastercam.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Cnc.Tool.Interop
{
    /// <summary>
    /// A line of a tool's profile.
    /// </summary>
    [Serializable]
    public class TlProfileSegment
    {
        public TlProfileSegment(double startX, double startY, double endX, double endY)
        {
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
        }

        public double StartX { get; private set; }

        public double StartY { get; private set; }

        public double EndX { get; private set; }

        public double EndY { get; private set; }

        public void Translate(double dx, double dy)
        {
            StartX += dx;
            EndX += dx;
            StartY += dy;
            EndY += dy;
        }
    }

    /// <summary>
    /// The outline of a tool or holder, from the bottom up.
    /// </summary>
    [Serializable]
    public class TlProfile
    {
        private readonly List<TlProfileSegment> segments = new List<TlProfileSegment>();

        public List<TlProfileSegment> GetProfileSegments()
        {
            return segments;
        }

        public void AddToTopOfProfile(TlProfileSegment segment)
        {
            segments.Add(segment);
        }

        public void ClearProfile()
        {
            segments.Clear();
        }

        /// <summary>
        /// Moves every segment so that the lowest Y is 0.
        /// </summary>
        public void TranslateToYZero()
        {
            if (segments.Count == 0)
            {
                return;
            }
            double lowestY = segments.Min(s => Math.Min(s.StartY, s.EndY));
            segments.ForEach(s => s.Translate(0, -lowestY));
        }

        /// <summary>
        /// True when the profile has a segment and no point lies left of or below the origin.
        /// </summary>
        public bool ValidateProfileQuadrant()
        {
            return segments.Count > 0 && segments.All(s => s.StartX >= 0 && s.EndX >= 0 && s.StartY >= 0 && s.EndY >= 0);
        }
    }

    public enum TlProfileResultCode
    {
        Success,
        Failure
    }

    public class TlProfileResult
    {
        public TlProfileResultCode resultCode;
        public TlProfile profile = new TlProfile();
        public string errorMessage;
    }

    /// <summary>
    /// Reads profiles from the LINE entities of ASCII DXF files.
    /// </summary>
    public static class ToolProfileImporter
    {
        public static TlProfileResult ImportFromFile(string path, double scale, bool useLevel)
        {
            return ReadLines(path, null, scale);
        }

        /// <summary>
        /// Also copies the file to a new temporary file, the graphics, and hands back its path.
        /// </summary>
        public static TlProfileResult ImportFromFile(string path, double scale, bool useLevel, ref string tempFile)
        {
            TlProfileResult result = ReadLines(path, null, scale);
            if (result.resultCode == TlProfileResultCode.Success)
            {
                tempFile = Path.GetTempFileName();
                File.Copy(path, tempFile, true);
            }
            return result;
        }

        /// <summary>
        /// Reads the lines on layer <paramref name="level"/> of the drawing that FileManager.Open opened.
        /// </summary>
        public static TlProfileResult ImportFromLayer(int level, double scale)
        {
            if (FileManager.CurrentDrawing == null)
            {
                return new TlProfileResult { resultCode = TlProfileResultCode.Failure, errorMessage = "No drawing is open." };
            }
            return ReadLines(FileManager.CurrentDrawing, level.ToString(CultureInfo.InvariantCulture), scale);
        }

        /// <summary>
        /// Reads the group code and value pairs of the file; each LINE (layer 8, start 10/20,
        /// end 11/21) on the given layer, or on any layer when it is null, becomes a segment.
        /// </summary>
        private static TlProfileResult ReadLines(string path, string layer, double scale)
        {
            TlProfileResult result = new TlProfileResult();
            try
            {
                string[] lines = File.ReadAllLines(path);
                Dictionary<int, string> entity = null;
                for (int i = 0; i + 1 < lines.Length; i += 2)
                {
                    int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                    string value = lines[i + 1].Trim();
                    if (code == 0)
                    {
                        AddLine(result.profile, entity, layer, scale);
                        entity = value == "LINE" ? new Dictionary<int, string>() : null;
                    }
                    else if (entity != null)
                    {
                        entity[code] = value;
                    }
                }
                AddLine(result.profile, entity, layer, scale);
                result.resultCode = TlProfileResultCode.Success;
            }
            catch (Exception e)
            {
                result.resultCode = TlProfileResultCode.Failure;
                result.errorMessage = e.Message;
            }
            return result;
        }

        private static void AddLine(TlProfile profile, Dictionary<int, string> entity, string layer, double scale)
        {
            if (entity == null || (layer != null && (!entity.TryGetValue(8, out string entityLayer) || entityLayer != layer)))
            {
                return;
            }
            double Coordinate(int code) => double.Parse(entity[code], CultureInfo.InvariantCulture) * scale;
            profile.AddToTopOfProfile(new TlProfileSegment(Coordinate(10), Coordinate(20), Coordinate(11), Coordinate(21)));
        }
    }
}
