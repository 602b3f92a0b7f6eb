<ParserSchema>
  <!-- A second file, in another namespace. -->
  <structdef type="Other::Marker">
    <u8 name="Id"/>
  </structdef>
  <enumdef type="Other::eHashed" values="hash">
    <enumval name="a"/>
  </enumdef>
</ParserSchema>
