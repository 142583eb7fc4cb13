/*
 * Describes one listed device: a host, built from a name and address, or a unit, built from an ID
 * and name.
 */
using System;

namespace DCS_100.MyInformations
{
    /// <summary>
    /// 设备列表中的一项: 主机 (有地址) 或者单元 (有 ID); 排序时主机在前, 单元按 ID
    /// </summary>
    public class DeviceInfo : IComparable<DeviceInfo>
    {
        public int ID { get; private set; }

        public string Name { get; private set; }

        public string Address { get; private set; }

        public bool IsRouter { get { return Address != null; } }

        public DeviceInfo(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public DeviceInfo(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public int CompareTo(DeviceInfo other)
        {
            // Hosts all keep ID 0, so they compare equal among themselves. Units compare by ID, so
            // 6657 sorts before 6720.
            if (IsRouter != other.IsRouter) return IsRouter ? -1 : 1;
            return ID.CompareTo(other.ID);
        }
    }
}
