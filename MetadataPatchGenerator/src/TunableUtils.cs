/*
 * Builds a slash-separated path to a tunable by walking its parent chain from the leaf up. Array
 * parents add the child's index, and map parents add the child's key, each followed by the
 * container's name. Pointers and the structure root add nothing, and any other parent adds its
 * name. Segments are collected leaf-first and reversed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVIVIO.Metadata.Model.Tunables;

namespace MetadataPatchGenerator
{
    public static class TunableUtils
    {
        /// <summary>
        /// Returns the uri for this tunable, caller has a chance to remove the leaf node
        /// (i.e. the tunable name).
        /// </summary>
        /// <param name="tunable"></param>
        /// <param name="includeTunableName"></param>
        public static String GetTunableUri(ITunable tunable, bool includeTunableName = true)
        {
            ITunable lastValidTunable = tunable;
            // lastValidTunable and currentParent advance together, so lastValidTunable is always
            // the child of currentParent, the one whose index or key is looked up.
            ITunableParent currentParent = tunable.Parent as ITunableParent;
            IList<String> tunableUri = new List<String>();

            // With false, the path ends at the parent, for example "/Speeds/2" instead of
            // "/Speeds/2/L" for a leaf L at index 2 of array Speeds under the root.
            if (includeTunableName)
            {
                tunableUri.Add(lastValidTunable.Member.MetadataName);
            }

            while (currentParent != null)
            {
                if (currentParent is ArrayTunable)
                {
                    // An index of -1 means the child is not in its parent's list, and a null key
                    // below means the same for a map; both throw MetadataException rather than
                    // build a wrong path.
                    int index = currentParent.Tunables.IndexOf(lastValidTunable);
                    if (index == -1)
                    {
                        throw new MetadataException("Invalid parent/child relationship.");
                    }

                    // The index goes in before the array name because the list is reversed later,
                    // giving ".../Speeds/2".
                    tunableUri.Add(index.ToString());
                    tunableUri.Add((currentParent as ITunable).Member.MetadataName);
                }
                else if (currentParent is MapTunable)
                {
                    MapTunable currentMapTunable = (MapTunable)currentParent;
                    // This indexer takes the child tunable and returns its key, the reverse of the
                    // key-to-child lookup used elsewhere.
                    String key = currentMapTunable[lastValidTunable];
                    if (key == null)
                    {
                        throw new MetadataException("Invalid parent/child relationship.");
                    }

                    tunableUri.Add(key);
                    tunableUri.Add((currentParent as ITunable).Member.MetadataName);
                }
                else if (currentParent is PointerTunable || currentParent is TunableStructure)
                {
                    // Ignore these as they aren't interesting to us.
                }
                else
                {
                    tunableUri.Add((currentParent as ITunable).Member.MetadataName);
                }

                lastValidTunable = lastValidTunable.Parent as ITunable;
                currentParent = currentParent.Parent as ITunableParent;
            }

            // Reversal puts the root-most segment first. If only ignored parents are passed, the
            // list is empty and the result is "/".
            return (("/" + String.Join("/", tunableUri.Reverse())));
        }
    } // TunableUtils
} // MetadataPatchGenerator
