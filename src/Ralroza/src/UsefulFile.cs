/*
 * Holds a path string and answers name and parent queries. It can also resolve the "." and ".."
 * segments in the directory part, working only on the text and never on the filesystem. Resolution
 * splits the parent directory on the primary separator and keeps a UNC or drive-letter root. It
 * folds the remaining segments and rebuilds the directory with a separator after each one. The
 * original file name is then re-attached through the two-argument constructor.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Ralroza {
  public class UsefulFile {
    private string filename;

    public UsefulFile(string pathname) {
      this.filename = pathname;
    }

    public UsefulFile(string parent, string child) {
      // A separator is inserted only when the parent does not already end in one. For example,
      // ("dir", "f") gives "dir" + separator + "f" and ("dir\", "f") gives "dir\f". An empty
      // parent also gets a separator, so ("", "f") becomes a rooted separator + "f".
      if (parent.Length == 0 || (parent[parent.Length - 1] != Path.DirectorySeparatorChar && parent[parent.Length - 1] != Path.AltDirectorySeparatorChar))
        this.filename = parent + Path.DirectorySeparatorChar + child;
      else
        this.filename = parent + child;
    }

    public string getName() {
      return Path.GetFileName(filename);
    }
  
    public string getParent() {
      return Path.GetDirectoryName(filename);
    }
    
    public UsefulFile getResolvedUsefulFile() {
      string parentDir;
      try {
        parentDir = Path.GetDirectoryName(filename);
      } catch (ArgumentException) {
        throw new UsefulFileException("Illegal characters in filename");
      }
      // A null directory, as for a root path, leaves nothing to resolve, so the path is copied as
      // it stands.
      if (parentDir == null) {
        return new UsefulFile(filename);
      }
      List<string> subpaths = new List<string>();
      int beginIndex = 0;
      while(true) {
        // Only the primary separator splits the text, so an alternate separator left in parentDir
        // stays inside a segment.
        int endIndex = parentDir.IndexOf(Path.DirectorySeparatorChar, beginIndex);
        if (endIndex == -1)
          break;
        subpaths.Add(parentDir.Substring(beginIndex, endIndex-beginIndex));
        beginIndex = endIndex + 1;
      }
      // The text after the last separator is always added. A leading separator therefore yields an
      // empty first segment, so "/a/b" splits into "", "a", "b".
      subpaths.Add(parentDir.Substring(beginIndex, parentDir.Length-beginIndex));
      
      int prefix; // how much of the path is the root
      // For "\\host\share\d", the segments are "", "", "host", "share", "d", so prefix 4 keeps
      // host and share out of the folding. For "C:\a\b", the segments are "C:", "a", "b" and
      // prefix 1 keeps the drive. A Unix root keeps prefix 0 and its empty segment, which the
      // rebuild turns back into the leading separator.
      if (subpaths.Count >= 4 && subpaths[0].Length == 0 &&
          subpaths[1].Length == 0)
        prefix = 4; // it's a UNC windows network path of the form \\host\foo
      else if (subpaths.Count >= 2 && subpaths[0].Length == 2 &&
          subpaths[0][1] == ':')
        prefix = 1; // a windows path starting with "C:" or somesuch
      else
        prefix = 0;
      
      List<string> newPath = new List<string>();
      for(int i = prefix; i < subpaths.Count; ++i) {
        string subpath = subpaths[i];
        // Each ".." drops the last kept segment. For "a\..\..\f", "a" is added and then removed,
        // and the second ".." finds nothing and throws. With prefix 0, an empty root segment
        // counts as a kept entry, so "/../f" pops it instead of throwing and ends up as "/f".
        if (subpath.Equals("..")) {
          if (newPath.Count == 0)
            throw new UsefulFileException("Attempted directory change past root");
          newPath.RemoveAt(newPath.Count - 1);
        }
        else if (subpath.Equals("."))
          continue;
        else
          newPath.Add(subpath);
      }
      
      StringBuilder sb;
      if (prefix == 4) {
        // UNC and drive roots are rebuilt with a literal backslash whatever the platform's
        // separator is.
        sb = new StringBuilder(@"\\");
        sb = sb.Append(subpaths[2]);
        sb = sb.Append('\\');
        sb = sb.Append(subpaths[3]);
        sb = sb.Append('\\');
      }
      else if (prefix == 1) {
        sb = new StringBuilder(subpaths[0]);
        sb = sb.Append('\\');
      }
      else {
        sb = new StringBuilder("");
      }
      // Every kept segment is followed by the primary separator, so the rebuilt directory is empty
      // or ends in a separator, and the constructor then appends the name directly.
      for (int i = 0; i < newPath.Count; ++i) {
        sb = sb.Append(newPath[i]);
        sb = sb.Append(Path.DirectorySeparatorChar);
      }
      // Only the directory part is folded; the file name from GetFileName is re-attached
      // unchanged.
      return new UsefulFile(sb.ToString(), Path.GetFileName(filename));
    }
  }
}
